/*
 * Sets up the shared security-suite card for the home dashboard. The base class resolves card
 * content for the HomeDashboard placement and tags click analytics with "home_screen". All
 * refreshing, showing, hiding and click routing happens in the base.
 */
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.UI.Commands;
using global::LorbeRel.Core.Interfaces.Analytics;

namespace BrareVan.LorbeRel.Monitor.ViewModels.ProductHub;

internal class MonitorDashboardSecuritySuiteCardViewModel : MonitorSecuritySuiteCardViewModelBase
{
    public MonitorDashboardSecuritySuiteCardViewModel(
        IMonitorCardContentResolver contentResolver,
        ILocalizedUrlWithTrustPassLauncher urlLauncher,
        IBridaLiaAnalytics analytics,
        INavigator navigator,
        ICommandFactory commandFactory)
        : base(contentResolver, urlLauncher, analytics, navigator, commandFactory)
    {
    }

    protected override MonitorCardPlacement Placement => MonitorCardPlacement.HomeDashboard;

    protected override string AnalyticsFormReference => "home_screen";
}
