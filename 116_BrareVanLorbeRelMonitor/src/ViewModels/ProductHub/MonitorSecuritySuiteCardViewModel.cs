/*
 * Sets up the shared security-suite card for the product hub. Content is resolved for the
 * ProductHub placement and click analytics carry the "product_hub" form reference. The base class
 * does all the refreshing, showing, hiding and click routing.
 */
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.UI.Commands;
using global::LorbeRel.Core.Interfaces.Analytics;

namespace BrareVan.LorbeRel.Monitor.ViewModels.ProductHub;

internal class MonitorSecuritySuiteCardViewModel : MonitorSecuritySuiteCardViewModelBase
{
    public MonitorSecuritySuiteCardViewModel(
        IMonitorCardContentResolver contentResolver,
        ILocalizedUrlWithTrustPassLauncher urlLauncher,
        IBridaLiaAnalytics analytics,
        INavigator navigator,
        ICommandFactory commandFactory)
        : base(contentResolver, urlLauncher, analytics, navigator, commandFactory)
    {
    }

    protected override MonitorCardPlacement Placement => MonitorCardPlacement.ProductHub;

    protected override string AnalyticsFormReference => "product_hub";
}
