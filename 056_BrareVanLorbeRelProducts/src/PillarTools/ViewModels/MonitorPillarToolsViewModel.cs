/*
 * Sets up the shared pillar tools base for the monitor pillar. It fixes the pillar name and the
 * analytics form and item references, and hands the base three cards together with the promotion,
 * URL, browser and focus-refresh services.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using BrareVan.FendaTo.BridaLia.Interfaces;

namespace BrareVan.LorbeRel.Products.PillarTools.ViewModels;

internal sealed class MonitorPillarToolsViewModel : PillarToolsViewModel, BrareVan.LorbeRel.Monitor.Zone.IAvailabilityState
{
    protected override string Pillar => "monitor";
    protected override string AnalyticsFormReference => AnalyticsConsts.MonitorDashboard;
    protected override string AnalyticsItemName => AnalyticsConsts.MonitorPromoCard;

    /// <summary>
    /// The cards reach the base as one collection in this order: coveron, meldetra, then the
    /// monitor ralrera card.
    /// </summary>
    public MonitorPillarToolsViewModel(
        CoveronCardViewModel coveronCard,
        MeldetraCardViewModel meldetraCard,
        MonitorRalreRaCardViewModel ralreRaCard,
        IPromotionProvider promotionProvider,
        ICommandFactory commandFactory,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        ILocalizedUrlProvider localizedUrlProvider,
        IBrowser browser,
        IPromotionFocusRefresher promotionFocusRefresher,
        IBridaLiaUiEvents events,
        ILogger<PillarToolsViewModel> logger)
        : base(
            [coveronCard, meldetraCard, ralreRaCard],
            promotionProvider,
            commandFactory,
            authenticatedUrlBuilder,
            localizedUrlProvider,
            browser,
            promotionFocusRefresher,
            events,
            logger)
    {
    }
}
