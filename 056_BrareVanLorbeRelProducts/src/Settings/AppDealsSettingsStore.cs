/*
 * Reads and writes app deals state in the settings storage it is given, each value under a fixed
 * string key, and exposes the bound AppDealsSettings options. Every accessor is a single
 * passthrough call, so each getter and setter pair shares one key and no persisted value is held
 * in memory.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;

namespace BrareVan.LorbeRel.Products.Settings;

internal class AppDealsSettingsStore : IAppDealsSettingsStore
{
    private readonly ISettings _settings;
    private readonly IOptionsMonitor<AppDealsSettings> _cached;

    public AppDealsSettingsStore(ISettings settings, IOptionsMonitor<AppDealsSettings> options)
    {
        _settings = settings;
        _cached = options;
    }

    /// <summary>
    /// Reads CurrentValue on every access, so configuration reloads show up without recreating the
    /// store.
    /// </summary>
    public AppDealsSettings Cached => _cached.CurrentValue;

    /// <summary>
    /// The storage is whatever the registration passed in, so these keys live under the local
    /// products prefix.
    /// </summary>
    public Task<bool> GetShouldShowDealsRedDot() => _settings.Get<bool>("ShouldShowDealsRedDot");

    public Task SetShouldShowDealsRedDot(bool value) => _settings.Write("ShouldShowDealsRedDot", value);

    public Task<string?> GetLastAvailableDeal() => _settings.Get<string?>("LastAvailableDeal");

    public Task SetLastAvailableDeal(string? value) => _settings.Write("LastAvailableDeal", value);

    public Task<string[]?> GetLastAvailablePromotions() => _settings.Get<string[]?>("LastAvailablePromotions");

    /// <summary>
    /// The setters take non-null arrays and dictionaries while the matching getters return nullable
    /// ones.
    /// </summary>
    public Task SetLastAvailablePromotions(string[] value) => _settings.Write("LastAvailablePromotions", value);

    public Task<HomeViewPromotionSnapshot[]?> GetLastAvailableHomeViewPromotions()
        => _settings.Get<HomeViewPromotionSnapshot[]?>("LastAvailableHomeViewPromotions");

    public Task SetLastAvailableHomeViewPromotions(HomeViewPromotionSnapshot[] value)
        => _settings.Write("LastAvailableHomeViewPromotions", value);

    public Task<bool> GetDedicatedIpUpsellBannerClosed()
        => _settings.Get<bool>("DedicatedIpUpsellBannerClosed");

    public Task SetDedicatedIpUpsellBannerClosed(bool value)
        => _settings.Write("DedicatedIpUpsellBannerClosed", value);

    public Task<Dictionary<string, DateTimeOffset>?> GetDynamicUpsellBannerClosures()
        => _settings.Get<Dictionary<string, DateTimeOffset>?>("DynamicUpsellBannerClosures");

    public Task SetDynamicUpsellBannerClosures(Dictionary<string, DateTimeOffset> value)
        => _settings.Write("DynamicUpsellBannerClosures", value);
}
