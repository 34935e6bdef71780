using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;

/// <summary>
/// Writes WebProtectionSettings values under their property names; reads come from the bound options.
/// </summary>
internal class WebProtectionSettingsStore(ISettings settings, IOptionsMonitor<WebProtectionSettings> options) : IWebProtectionSettingsStore
{
    private readonly ISettings _settings = settings;
    private readonly IOptionsMonitor<WebProtectionSettings> _cached = options;

    public WebProtectionSettings Cached => _cached.CurrentValue;

    public Task SetAdsCategoryEnabled(bool value) => _settings.Write(nameof(WebProtectionSettings.AdsCategoryEnabled), value);

    public Task SetCookieBannerHiderCategoryEnabled(bool value) => _settings.Write(nameof(WebProtectionSettings.CookieBannerHiderCategoryEnabled), value);

    public Task SetCryptoWalletAddressCheckerCategoryEnabled(bool value) => _settings.Write(nameof(WebProtectionSettings.CryptoWalletAddressCheckerCategoryEnabled), value);

    public Task SetEmailProtectionCategoryEnabled(bool value) => _settings.Write(nameof(WebProtectionSettings.EmailProtectionCategoryEnabled), value);

    public Task SetMalwareCategoryEnabled(bool value) => _settings.Write(nameof(WebProtectionSettings.MalwareCategoryEnabled), value);

    public Task SetPreemptiveScanCategoryEnabled(bool value) => _settings.Write(nameof(WebProtectionSettings.PreemptiveScanCategoryEnabled), value);

    public Task SetScamDetectionCategoryEnabled(bool value) => _settings.Write(nameof(WebProtectionSettings.ScamDetectionCategoryEnabled), value);

    public Task SetSessionHijackCategoryEnabled(bool value) => _settings.Write(nameof(WebProtectionSettings.SessionHijackCategoryEnabled), value);

    public Task SetTrackerCategoryEnabled(bool value) => _settings.Write(nameof(WebProtectionSettings.TrackerCategoryEnabled), value);

    public Task SetTrackingUrlsCategoryEnabled(bool value) => _settings.Write(nameof(WebProtectionSettings.TrackingUrlsCategoryEnabled), value);
}
