/*
 * Keeps the promotion provider in step with user, language and product changes. A user change
 * always clears the cache, and refreshes only when the new user is logged in. A language change
 * refreshes without clearing. A product update request clears the cache and then refreshes.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Contracts.UserProducts;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Models.Notifications.Localization;

namespace BrareVan.LorbeRel.Products.ProductHub.StateMonitoring;

internal class PromotionsRefresher
    : IOnUserChange,
    IEventHandler<LocalizationLanguageChanged>,
    IEventHandler<UserProductUpdateRequested>
{
    private readonly IPromotionProvider _promotionProvider;

    public PromotionsRefresher(IPromotionProvider promotionProvider)
    {
        _promotionProvider = promotionProvider;
    }

    public async Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        // Cleared before the login check, so after a logout the provider holds nothing from the
        // previous user.
        _promotionProvider.ClearCache();
        if (user.IsLoggedIn())
        {
            await _promotionProvider.Refresh(cancellationToken);
        }
    }

    public Task Handle(LocalizationLanguageChanged notification, CancellationToken cancellationToken)
    {
        return _promotionProvider.Refresh(cancellationToken);
    }

    public Task Handle(UserProductUpdateRequested notification, CancellationToken cancellationToken)
    {
        // Clearing first means the refresh does not start from the previous cached promotions.
        _promotionProvider.ClearCache();
        return _promotionProvider.Refresh(cancellationToken);
    }
}
