using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;

public interface IWebProtectionSettingsStore
{
    WebProtectionSettings Cached { get; }

    Task SetAdsCategoryEnabled(bool value);

    Task SetCookieBannerHiderCategoryEnabled(bool value);

    Task SetCryptoWalletAddressCheckerCategoryEnabled(bool value);

    Task SetEmailProtectionCategoryEnabled(bool value);

    Task SetMalwareCategoryEnabled(bool value);

    Task SetPreemptiveScanCategoryEnabled(bool value);

    Task SetScamDetectionCategoryEnabled(bool value);

    Task SetSessionHijackCategoryEnabled(bool value);

    Task SetTrackerCategoryEnabled(bool value);

    Task SetTrackingUrlsCategoryEnabled(bool value);
}
