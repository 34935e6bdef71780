namespace BrareVan.LorbeRel.Products.Settings;

/// <summary>
/// Persisted deal and promotion flags, plus the bound products options.
/// </summary>
internal interface IAppDealsSettingsStore
{
    AppDealsSettings Cached { get; }
    Task<bool> GetShouldShowDealsRedDot();
    Task SetShouldShowDealsRedDot(bool value);
    Task<string?> GetLastAvailableDeal();
    Task SetLastAvailableDeal(string? value);
    Task<string[]?> GetLastAvailablePromotions();
    Task SetLastAvailablePromotions(string[] value);
    Task<HomeViewPromotionSnapshot[]?> GetLastAvailableHomeViewPromotions();
    Task SetLastAvailableHomeViewPromotions(HomeViewPromotionSnapshot[] value);
    Task<bool> GetDedicatedIpUpsellBannerClosed();
    Task SetDedicatedIpUpsellBannerClosed(bool value);
    Task<Dictionary<string, DateTimeOffset>?> GetDynamicUpsellBannerClosures();
    Task SetDynamicUpsellBannerClosures(Dictionary<string, DateTimeOffset> value);
}
