/*
 * Protect-pillar variant of the ralreRa card that fixes the pillar key to "protect" and the
 * analytics item name to the Protect promo card. Its form reference follows the same subscription
 * rule as ProtectPillarToolsViewModel and is evaluated again on every access.
 */
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;

namespace BrareVan.LorbeRel.Products.PillarTools.ViewModels;

internal sealed class ProtectRalreRaCardViewModel : RalreRaCardViewModel
{
    private readonly ICurrentUser _currentUser;

    public ProtectRalreRaCardViewModel(
        ICurrentUser currentUser,
        ICommandFactory commandFactory,
        IPromotionProvider promotionProvider,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        ILocalizedUrlProvider localizedUrlProvider,
        IOptionsMonitor<ProductSettings> settings,
        IBrowser browser,
        IBridaLiaUiEvents events,
        IUserProductsFocusRefresher userProductsFocusRefresher)
        : base(
            "protect",
            AnalyticsConsts.ProtectPromoCard,
            commandFactory,
            promotionProvider,
            authenticatedUrlBuilder,
            localizedUrlProvider,
            settings,
            browser,
            events,
            userProductsFocusRefresher)
    {
        _currentUser = currentUser;
    }

    /// <summary>
    /// An active threat protection subscription selects the full Protect screen name; otherwise the
    /// Lite name is used.
    /// </summary>
    protected override string AnalyticsFormReference =>
        _currentUser.IsThreatProtectionSubscriptionActive()
            ? AnalyticsConsts.ProtectScreen
            : AnalyticsConsts.ProtectScreenLite;
}
