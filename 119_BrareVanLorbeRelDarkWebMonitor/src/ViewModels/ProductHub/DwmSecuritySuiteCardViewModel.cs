/*
 * Product hub version of the dark web monitor security suite card. It passes every dependency to
 * the base unchanged and only overrides the analytics source. As a result, each click event sent
 * by the base reports "product_hub" as the origin of the click, instead of the base's empty
 * string.
 */
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;

using Microsoft.Extensions.Options;

using DarkWebMonitorProductSettings = BrareVan.LorbeRel.DarkWebMonitor.Models.DarkWebMonitorProductSettings;

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels.ProductHub;

#nullable enable

internal class DwmSecuritySuiteCardViewModel : DwmSecuritySuiteCardViewModelBase
{
    protected override string AnalyticsFromReference => "product_hub";

    public DwmSecuritySuiteCardViewModel(
        IDarkWebMonitorManager darkWebMonitorManager,
        IOptionsMonitor<DarkWebMonitorProductSettings> remoteSettings,
        ITrustPassUrlProvider trustPassUrlProvider,
        IBridaLiaUiEvents events,
        ILocalizedUrlProvider localizedUrlProvider,
        IBrowser browser,
        IDarkWebMonitorAccessStatus featureAccessStatus,
        INavigator navigator)
        : base(darkWebMonitorManager, remoteSettings, trustPassUrlProvider, events, localizedUrlProvider, browser, featureAccessStatus, navigator)
    {
    }
}
