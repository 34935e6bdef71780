/*
 * Sorts verdicts into categories: Unknown and Allowed are negative, Unsupported is zero and is the
 * default value, and each blockable kind has a positive value from 1 to 13.
 */
namespace ThreatProtection.Contracts;

public enum BlockableCategory
{
    Unknown = -2,
    Allowed = -1,
    Unsupported = 0,
    ScamDetection = 1,
    Malware = 2,
    Tracker = 3,
    Ads = 4,
    CookiesConsentHider = 5,
    TrackingUrls = 6,
    TLSNotifications = 7,
    PreemptiveScan = 8,
    Files = 9,
    FilesDeepScan = 10,
    CryptoAddress = 11,
    CookieLeakDetection = 12,
    EmailProtection = 13,
}
