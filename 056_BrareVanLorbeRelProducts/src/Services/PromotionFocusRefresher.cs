/*
 * Refreshes promotions when the application regains focus, either because a refresh was scheduled
 * or because the configured check interval has elapsed since the provider's last refresh. A
 * refresh clears the provider cache before fetching again.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Models;

namespace BrareVan.LorbeRel.Products.Services;

internal class PromotionFocusRefresher : IPromotionFocusRefresher
{
    private readonly IPromotionProvider _promotionProvider;
    private readonly IOptionsMonitor<ProductSettings> _settings;
    private readonly TimeProvider _timeProvider;

    private bool _forcedRefreshPending;

    public PromotionFocusRefresher(
        IPromotionProvider promotionProvider,
        IOptionsMonitor<ProductSettings> settings,
        TimeProvider timeProvider)
    {
        _promotionProvider = promotionProvider;
        _settings = settings;
        _timeProvider = timeProvider;
    }

    public void ScheduleRefreshOnNextFocus() => _forcedRefreshPending = true;

    public async Task RefreshOnFocus(CancellationToken cancellationToken)
    {
        if (!_forcedRefreshPending && !IsRefreshDue())
        {
            return;
        }

        // Cleared before awaiting, so a schedule request made during the refresh stays pending for
        // the next focus.
        _forcedRefreshPending = false;
        await RefreshPromotions(cancellationToken);
    }

    private bool IsRefreshDue()
    {
        var lastRefreshedAt = _promotionProvider.LastRefreshedAt;
        // A provider that never refreshed counts as due; example: a one-hour interval and a
        // refresh 90 minutes ago make it due.
        return !lastRefreshedAt.HasValue
            || _timeProvider.GetUtcNow() - lastRefreshedAt.Value >= _settings.CurrentValue.PromotionsCheckInterval;
    }

    private async Task RefreshPromotions(CancellationToken cancellationToken)
    {
        _promotionProvider.ClearCache();
        await _promotionProvider.Refresh(cancellationToken);
    }
}
