namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;

/// <summary>
/// Web protection category switches, section "WebProtection".
/// </summary>
public class WebProtectionSettings
{
    public bool AdsCategoryEnabled { get; set; }
    public bool CookieBannerHiderCategoryEnabled { get; set; }
    public bool CryptoWalletAddressCheckerCategoryEnabled { get; set; }
    public bool EmailProtectionCategoryEnabled { get; set; }
    public bool MalwareCategoryEnabled { get; set; }
    public bool PreemptiveScanCategoryEnabled { get; set; }
    public bool ScamDetectionCategoryEnabled { get; set; }
    public bool SessionHijackCategoryEnabled { get; set; }
    public bool TrackerCategoryEnabled { get; set; }
    public bool TrackingUrlsCategoryEnabled { get; set; }
}
