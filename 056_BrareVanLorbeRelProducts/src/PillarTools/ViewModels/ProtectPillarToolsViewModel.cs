/*
 * Tool list for the protect pillar: two bundled cards, evriLix then ralreRa, which is also their
 * order when neither needs action. Promotions are fetched under the "protect" key. The analytics
 * form reference depends on whether the current user's threat protection subscription is active
 * and is re-read on every access.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Protect;
using BrareVan.LorbeRel.Protect.Zone;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.Products.PillarTools.ViewModels;

/// <summary>
/// IAvailabilityState is met by the inherited IsAvailable, which is true while any card is listed.
/// </summary>
internal sealed class ProtectPillarToolsViewModel : PillarToolsViewModel, IAvailabilityState
{
    private readonly ICurrentUser _currentUser;

    protected override string Pillar => "protect";

    /// <summary>
    /// Promotion cards read this through a delegate on each analytics event, so a subscription
    /// change applies from the next event.
    /// </summary>
    protected override string AnalyticsFormReference =>
        _currentUser.IsThreatProtectionSubscriptionActive()
            ? AnalyticsConsts.ProtectScreen
            : AnalyticsConsts.ProtectScreenLite;

    protected override string AnalyticsItemName => AnalyticsConsts.ProtectPromoCard;

    public ProtectPillarToolsViewModel(
        EvriLixCardViewModel evriLixCard,
        ProtectRalreRaCardViewModel ralreRaCard,
        ICurrentUser currentUser,
        IPromotionProvider promotionProvider,
        ICommandFactory commandFactory,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        ILocalizedUrlProvider localizedUrlProvider,
        IBrowser browser,
        IPromotionFocusRefresher promotionFocusRefresher,
        IBridaLiaUiEvents events,
        ILogger<PillarToolsViewModel> logger)
        : base(
            [evriLixCard, ralreRaCard],
            promotionProvider,
            commandFactory,
            authenticatedUrlBuilder,
            localizedUrlProvider,
            browser,
            promotionFocusRefresher,
            events,
            logger)
    {
        _currentUser = currentUser;
    }
}
