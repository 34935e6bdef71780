/*
 * Converts between ManglerCategory values, their lowercase wire names and BlockableCategory
 * values. ToManglerString and ToManglerCategory use the same twelve name pairs, so a category
 * written out and read back returns unchanged. ToBlockableCategory covers eleven categories. Any
 * value outside a method's arms throws ArgumentOutOfRangeException.
 */
namespace ThreatProtection.Contracts.WebProtection;

public static class ManglerCategoryExtensions
{
    /// <summary>
    /// Gives each category a fixed name that often differs from the enum name, e.g. Tracker gives
    /// "tracking" and SessionHijack gives "cookieleakdetection". An undefined value, such as a cast
    /// integer, throws with Enum.GetName's result, null then, as parameter name.
    /// </summary>
    public static string ToManglerString(this ManglerCategory category)
    {
        return category switch
        {
            ManglerCategory.Malware => "malware",
            ManglerCategory.ScamDetection => "scamdetection",
            ManglerCategory.PreemptiveScan => "preemptivescan",
            ManglerCategory.AdBlock => "adblock",
            ManglerCategory.Tracker => "tracking",
            ManglerCategory.UrlStripping => "urlstripping",
            ManglerCategory.CookiesConsentHider => "cookies",
            ManglerCategory.TLSNotifications => "tlsnotifications",
            ManglerCategory.CryptoWalletChecker => "cryptoaddress",
            ManglerCategory.SessionHijack => "cookieleakdetection",
            ManglerCategory.EmailProtection => "emailscanner",
            ManglerCategory.TrackingDebouncer => "trackingdebouncer",
            _ => throw new ArgumentOutOfRangeException(Enum.GetName(category), category, null)
        };
    }

    /// <summary>
    /// Lowercases before matching, so "AdBlock" and "ADBLOCK" both give AdBlock; there is no
    /// trimming, so " adblock" throws with the input as parameter name. A null string throws at
    /// ToLower, before the switch.
    /// </summary>
    public static ManglerCategory ToManglerCategory(this string category)
    {
        return category.ToLower() switch
        {
            "malware" => ManglerCategory.Malware,
            "scamdetection" => ManglerCategory.ScamDetection,
            "preemptivescan" => ManglerCategory.PreemptiveScan,
            "adblock" => ManglerCategory.AdBlock,
            "tracking" => ManglerCategory.Tracker,
            "urlstripping" => ManglerCategory.UrlStripping,
            "cookies" => ManglerCategory.CookiesConsentHider,
            "tlsnotifications" => ManglerCategory.TLSNotifications,
            "cryptoaddress" => ManglerCategory.CryptoWalletChecker,
            "cookieleakdetection" => ManglerCategory.SessionHijack,
            "emailscanner" => ManglerCategory.EmailProtection,
            "trackingdebouncer" => ManglerCategory.TrackingDebouncer,
            _ => throw new ArgumentOutOfRangeException(category, category, null)
        };
    }

    /// <summary>
    /// Maps to the blockable counterpart, renaming several: AdBlock to Ads, UrlStripping to
    /// TrackingUrls, CryptoWalletChecker to CryptoAddress. A value without an arm throws as in
    /// ToManglerString.
    /// </summary>
    public static BlockableCategory ToBlockableCategory(this ManglerCategory category)
    {
        return category switch
        {
            ManglerCategory.Malware => BlockableCategory.Malware,
            ManglerCategory.ScamDetection => BlockableCategory.ScamDetection,
            ManglerCategory.PreemptiveScan => BlockableCategory.PreemptiveScan,
            ManglerCategory.AdBlock => BlockableCategory.Ads,
            ManglerCategory.Tracker => BlockableCategory.Tracker,
            ManglerCategory.UrlStripping => BlockableCategory.TrackingUrls,
            ManglerCategory.CookiesConsentHider => BlockableCategory.CookiesConsentHider,
            ManglerCategory.TLSNotifications => BlockableCategory.TLSNotifications,
            ManglerCategory.CryptoWalletChecker => BlockableCategory.CryptoAddress,
            ManglerCategory.SessionHijack => BlockableCategory.CookieLeakDetection,
            ManglerCategory.EmailProtection => BlockableCategory.EmailProtection,
            _ => throw new ArgumentOutOfRangeException(Enum.GetName(category), category, null)
        };
    }
}
