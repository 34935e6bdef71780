/*
 * Chooses which home view promotions to show on the dashboard, hiding the ones the user closed
 * until a configured delay has passed. Closing times are read once from local settings into a
 * dictionary kept in memory. Each query first drops expired closures and writes the pruned
 * dictionary back, and only then filters. Close stamps the current UTC time and persists the whole
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Api.Models;
using BrareVan.LorbeRel.Products.Models;

namespace BrareVan.LorbeRel.Products.Services;

internal sealed class DashboardPromotionSelector : IDashboardPromotionSelector
{
    private readonly IPromotionProvider _promotionProvider;
    private readonly IOptionsMonitor<ProductSettings> _remoteSettings;
    private readonly TimeProvider _timeProvider;
    private readonly ISettings _settings;
    /// <summary>
    /// Lazily loaded map from identifier to closing time; every later read and write goes through
    /// this same dictionary.
    /// </summary>
    private Dictionary<string, DateTimeOffset>? _closures;

    public DashboardPromotionSelector(
        IPromotionProvider promotionProvider,
        IOptionsMonitor<ProductSettings> remoteSettings,
        TimeProvider timeProvider,
        ISettings settings)
    {
        _promotionProvider = promotionProvider;
        _remoteSettings = remoteSettings;
        _timeProvider = timeProvider;
        _settings = settings.Create("local".ToSettingsKey(), ConfigurationSectionConstants.Products.ToSettingsPrefix());
    }

    public async Task<Promotion?> GetActivePromotion()
    {
        // Returns null when no promotion passes the filter; otherwise the first one in the
        // provider's order.
        return (await GetActivePromotions()).FirstOrDefault();
    }

    public async Task<IReadOnlyList<Promotion>> GetActivePromotions()
    {
        var closures = await GetClosures();
        await RemoveExpiredClosures(closures);

        var activePromotions = new List<Promotion>();
        activePromotions.AddRange(
            _promotionProvider.HomeView.Where(i => i.Identifier is null || !closures.ContainsKey(i.Identifier)));
        return activePromotions;
    }

    public async Task Close(string identifier)
    {
        var closures = await GetClosures();
        // Closing the same identifier again overwrites the earlier time, restarting the delay.
        closures[identifier] = _timeProvider.GetUtcNow();
        await Save(closures);
    }

    private async Task<Dictionary<string, DateTimeOffset>> GetClosures()
    {
        return _closures ??= await _settings.Get<Dictionary<string, DateTimeOffset>>(
            SettingKeys.DynamicUpsellBannerClosures) ?? [];
    }

    private async Task RemoveExpiredClosures(Dictionary<string, DateTimeOffset> closures)
    {
        var reappearDelay = _remoteSettings.CurrentValue.BannerReappearDelay;
        var utcNow = _timeProvider.GetUtcNow();

        // Example: with a 7-day delay, an entry closed 8 days ago expires and its promotion
        // reappears, while one closed 6 days ago stays hidden.
        var expiredIdentifiers = closures
            .Where(i => utcNow - i.Value >= reappearDelay)
            .Select(i => i.Key)
            .ToArray();

        // Nothing is written back when no entry expired.
        if (expiredIdentifiers.Length == 0)
        {
            return;
        }

        foreach (var identifier in expiredIdentifiers)
        {
            closures.Remove(identifier);
        }

        await Save(closures);
    }

    private Task Save(Dictionary<string, DateTimeOffset> closures)
        => _settings.Write(SettingKeys.DynamicUpsellBannerClosures, closures);
}
