/*
 * Lists the protection categories the UI can show, and ties each one, through attributes, to a
 * string identifier and to translation keys. Every member has an explicit numeric value, so
 * reordering the members does not change the number stored or compared for any of them. The
 * attributes take one, two or three translation keys. Where three are given, they follow the key
 * names in the order settings title, explanation text, short title. Unsupported carries no
 * attributes, and Files carries an identifier but no translation key.
 */
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Attributes;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Models;

public enum BlockableCategory
{
    /// <summary>
    /// Allowed sits at -1, below the run of categories numbered from 1 upward, and takes a single
    /// short-title key.
    /// </summary>
    [ThreatProtectionCategory("allowed")]
    [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtectionCategory_AllowedShortTitle)]
    Allowed = -1,
    /// <summary>
    /// Unsupported is 0, so it is the value that default(BlockableCategory) and any unassigned
    /// field of this type hold; it has neither an identifier nor translation keys.
    /// </summary>
    Unsupported = 0,
    [ThreatProtectionCategory("scamdetection")]
    [ThreatProtectionTranslationKey(
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_ScamDetectionSettingsTitle,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_ScamDetectionExplanationText,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_ScamDetectionSettingsTitle)]
    ScamDetection = 1,
    [ThreatProtectionCategory("malware")]
    [ThreatProtectionTranslationKey(
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_MalwareSettingsTitle,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_MalwareExplanationText,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_MalwareShortTitle)]
    Malware = 2,
    /// <summary>
    /// Tracker's identifier is "tracking", not its member name.
    /// </summary>
    [ThreatProtectionCategory("tracking")]
    [ThreatProtectionTranslationKey(
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_TrackersSettingsTitle,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_TrackersExplanationText,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_TrackersShortTitle)]
    Tracker = 3,
    /// <summary>
    /// Ads maps to "adblock", so a category identifier cannot be obtained from the member's
    /// ToString() result.
    /// </summary>
    [ThreatProtectionCategory("adblock")]
    [ThreatProtectionTranslationKey(
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_AdsSettingsTitle,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_AdsExplanationText,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_AdsShortTitle)]
    Ads = 4,
    [ThreatProtectionCategory("cookies")]
    [ThreatProtectionTranslationKey(
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_CookiesConsentSettingsTitle,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_CookiesConsentExplanationText,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_CookiesConsentSettingsTitle)]
    CookiesConsentHider = 5,
    /// <summary>
    /// TrackingUrls maps to "urlstripping", and its third key is the tracking-URLs title rather
    /// than a URL-trimmer key.
    /// </summary>
    [ThreatProtectionCategory("urlstripping")]
    [ThreatProtectionTranslationKey(
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_UrlTrimmerSettingsTitle,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_UrlTrimmerExplanationText,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_TrackingUrlsTitle)]
    TrackingUrls = 6,
    [ThreatProtectionCategory("tlsnotifications")]
    [ThreatProtectionTranslationKey(
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_TLSNotificationsSettingsTitle,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_TLSNotificationsExplanationText,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_TLSNotificationsSettingsTitle)]
    TLSNotifications = 7,
    [ThreatProtectionCategory("preemptivescan")]
    [ThreatProtectionTranslationKey(
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_PreemptiveScanSettingsTitle,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_PreemptiveScanExplanationText,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_PreemptiveScanSettingsTitle)]
    PreemptiveScan = 8,
    /// <summary>
    /// Files has only the identifier attribute, so no translation keys are attached to it.
    /// </summary>
    [ThreatProtectionCategory("Files")]
    Files = 9,
    /// <summary>
    /// FilesDeepScan and the members after it pass two keys, a settings title and an explanation
    /// text, with no third short-title key.
    /// </summary>
    [ThreatProtectionCategory("FilesDeepScan")]
    [ThreatProtectionTranslationKey(
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_FilesDeepScanSettingsTitle,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_FilesDeepScanExplanationText)]
    FilesDeepScan = 10,
    [ThreatProtectionCategory("cryptoaddress")]
    [ThreatProtectionTranslationKey(
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_CryptoAddressSettingsTitle,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_CryptoAddressExplanationText)]
    CryptoAddress = 11,
    /// <summary>
    /// The keys here are named for hijacked-session alerts, while the identifier is
    /// "cookieleakdetection".
    /// </summary>
    [ThreatProtectionCategory("cookieleakdetection")]
    [ThreatProtectionTranslationKey(
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_HijackedSessionAlertSettingsTitle,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_HijackedSessionAlertExplanationText)]
    CookieLeakDetection = 12,
    /// <summary>
    /// EmailProtection, at 13, is the highest value, and its identifier is "emailscanner".
    /// </summary>
    [ThreatProtectionCategory("emailscanner")]
    [ThreatProtectionTranslationKey(
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_EmailProtectionSettingsTitle,
        ThreatProtectionTranslationKeys.ThreatProtectionCategory_EmailProtectionExplanationText)]
    EmailProtection = 13,
}
