namespace ThreatProtection.Contracts.WebProtection;

/// <summary>
/// Web protection categories of the engine; names as ManglerCategoryExtensions maps them.
/// </summary>
public enum ManglerCategory
{
    Malware,
    ScamDetection,
    PreemptiveScan,
    AdBlock,
    Tracker,
    UrlStripping,
    CookiesConsentHider,
    TLSNotifications,
    CryptoWalletChecker,
    SessionHijack,
    EmailProtection,
    TrackingDebouncer,

    // The engine's own names for the same categories, as the feature-state registry writes them.
    MALICIOUS_URL_CHECKER = Malware,
    LOOKALIKE_URL_CHECKER = ScamDetection,
    SEARCH_RESULT_VERIFICATION = PreemptiveScan,
    ADS_AND_POPUP_BLOCKER = AdBlock,
    TRACKER_BLOCKER = Tracker,
    URL_PARAM_CLEANER = UrlStripping,
    COOKIE_BANNER_HIDER = CookiesConsentHider,
    CRYPTOWALLET_ADDRESS_MISMATCH_CHECKER = CryptoWalletChecker,
    SESSION_HIJACKER = SessionHijack,
    EMAIL_TRACKER_BLOCKER = EmailProtection
}
