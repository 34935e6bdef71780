using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using Microsoft.Extensions.Options;

namespace BrareVan.LorbeRel.Products.PillarTools.ViewModels;

/// <summary>
/// RalreRa card for the monitor pillar. It fixes the pillar to "monitor", which picks which
/// promotions hide the card and sets the campaign prefix, and it reports analytics under the
/// monitor dashboard form.
/// </summary>
internal sealed class MonitorRalreRaCardViewModel : RalreRaCardViewModel
{
    public MonitorRalreRaCardViewModel(
        ICommandFactory commandFactory,
        IPromotionProvider promotionProvider,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        ILocalizedUrlProvider localizedUrlProvider,
        IOptionsMonitor<ProductSettings> settings,
        IBrowser browser,
        IBridaLiaUiEvents events,
        IUserProductsFocusRefresher userProductsFocusRefresher)
        : base(
            "monitor",
            AnalyticsConsts.MonitorPromoCard,
            commandFactory,
            promotionProvider,
            authenticatedUrlBuilder,
            localizedUrlProvider,
            settings,
            browser,
            events,
            userProductsFocusRefresher)
    {
    }

    protected override string AnalyticsFormReference => AnalyticsConsts.MonitorDashboard;
}
