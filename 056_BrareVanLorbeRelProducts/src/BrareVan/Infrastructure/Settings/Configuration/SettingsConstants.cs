namespace BrareVan.Infrastructure.Settings.Configuration;

/// <summary>
/// The settings sections this assembly reads and writes.
/// </summary>
internal static class ConfigurationSectionConstants
{
    public const string App = "App";
    public const string Products = "Products";
}

/// <summary>
/// Keys within those sections; the deal store writes the same names.
/// </summary>
internal static class SettingKeys
{
    public const string DedicatedIpUpsellBannerClosed = "DedicatedIpUpsellBannerClosed";
    public const string DynamicUpsellBannerClosures = "DynamicUpsellBannerClosures";
    public const string LocalizationCulture = "LocalizationCulture";
}
