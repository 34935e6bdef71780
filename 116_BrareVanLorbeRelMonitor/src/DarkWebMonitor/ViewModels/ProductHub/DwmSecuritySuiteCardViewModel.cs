/*
 * A card view model that differs from its shared base only in the source reference it reports with
 * click analytics. The constructor hands every dependency to the base unchanged, so state refresh,
 * status logic and click routing all live in the base class.
 */
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Models;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using Microsoft.Extensions.Options;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.ViewModels.ProductHub;

internal class DwmSecuritySuiteCardViewModel : DwmSecuritySuiteCardViewModelBase
{
    /// <summary>
    /// Passed as the first argument of every click event the base raises, tagging clicks with this
    /// source.
    /// </summary>
    protected override string AnalyticsFromReference => "product_hub";

    public DwmSecuritySuiteCardViewModel(
        IMonitorManager monitorManager,
        IOptionsMonitor<DarkWebMonitorProductSettings> remoteSettings,
        ITrustPassUrlProvider trustPassUrlProvider,
        IBridaLiaUiEvents events,
        ILocalizedUrlProvider localizedUrlProvider,
        IBrowser browser,
        IMonitorAccessStatus featureAccessStatus,
        INavigator navigator)
        : base(monitorManager, remoteSettings, trustPassUrlProvider, events, localizedUrlProvider, browser, featureAccessStatus, navigator)
    {
    }
}
