namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;

public enum TpFeature
{
    VulnerabilityScanner,
    MalwareScanner,
    CloudbasedThreatScanner,
    MaliciousWebsiteBlocker,
    ScamAndFraudAlert,
    SearchResultsSafetyIndicator,
    CryptoWalletAddressChecker,
    SessionHijack,
    EmailProtection,
    AdBlocker,
    TrackerBlocker,
    CookieBannerHider,
    Cleaner,
}
