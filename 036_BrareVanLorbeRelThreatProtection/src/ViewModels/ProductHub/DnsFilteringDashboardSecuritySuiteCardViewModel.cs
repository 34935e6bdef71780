/*
 * Specialises the shared DNS filtering card for one placement. It passes its four services
 * unchanged to the base class and only changes the origin label that is reported with click
 * analytics.
 */
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.ProductHub;

using Shell.Abstractions.Navigation;

internal class DnsFilteringDashboardSecuritySuiteCardViewModel(
    IThreatProtectionAvailabilityCheck threatProtectionAvailability,
    IQuerySource query,
    IThreatProtectionAnalytics analytics,
    INavigator navigator)
    : DnsFilteringSecuritySuiteCardViewModelBase(threatProtectionAvailability,
        query,
        analytics,
        navigator)
{
    /// <summary>
    /// This value is the first argument of ButtonClicked when the card is clicked.
    /// </summary>
    protected override string AnalyticsFromReference => "home_screen";
}
