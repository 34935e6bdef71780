/*
 * A dashboard card for the dark web monitor security suite that forwards all eight injected
 * dependencies unchanged to DwmSecuritySuiteCardViewModelBase. Its only own behaviour is the
 * analytics source reference it reports.
 */
using Microsoft.Extensions.Options;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Models;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels.ProductHub;

internal class DwmDashboardSecuritySuiteCardViewModel(
    IDarkWebMonitorManager darkWebMonitorManager,
    IOptionsMonitor<DarkWebMonitorProductSettings> remoteSettings,
    ITrustPassUrlProvider trustPassUrlProvider,
    IBridaLiaUiEvents events,
    ILocalizedUrlProvider localizedUrlProvider,
    Shell.Abstractions.IBrowser browser,
    IDarkWebMonitorAccessStatus featureAccessStatus,
    INavigator navigator)
    : DwmSecuritySuiteCardViewModelBase(
        darkWebMonitorManager,
        remoteSettings,
        trustPassUrlProvider,
        events,
        localizedUrlProvider,
        browser,
        featureAccessStatus,
        navigator)
{
    /// <summary>
    /// Identifies this card's origin as the home screen in the analytics events sent by the base
    /// class.
    /// </summary>
    protected override string AnalyticsFromReference => "home_screen";
}
