/*
 * Rewrites a flat dictionary of old settings into the configuration's section:key form for the
 * SQLite settings migration. Each input key is matched by exact, case-sensitive string comparison.
 * Some keys are kept as they are, web-related ones move under a "WebProtection" section, and file,
 * deep-scan and vulnerability ones move under "AntiMalware". Values pass through untouched. Since
 * input keys are unique and every target key is distinct, the output has no duplicates.
 */
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;

namespace ThreatProtectionService.Configuration.Settings.Migration;

internal sealed class ThreatProtectionSettingsKeyMapper : IMigrationKeyMapper
{
    /// <summary>
    /// The colon joins section and key, the hierarchy separator used by
    /// Microsoft.Extensions.Configuration.
    /// </summary>
    private const string WebProtectionSection = "WebProtection";
    private const string AntiMalwareSection = "AntiMalware";

    /// <summary>
    /// This is an iterator: nothing is read until the result is enumerated. A null dictionary
    /// therefore only throws at that point, and changes made to all before enumeration are seen.
    /// </summary>
    public IEnumerable<KeyValuePair<string, string>> Map(IDictionary<string, string> all)
    {
        foreach (var kvp in all)
        {
            // There is no default branch, so a key that matches no case yields nothing and is not
            // migrated.
            switch (kvp.Key)
            {
                // These keys are returned with name and value unchanged and stay at the top level.
                case "ThreatProtectionFeatureEnabled":
                case "LastRunThreatProtectionVersion":
                case "EmailProtectionEnabledOnFirstTimeUse":
                case "LastUsedLibmanglerVersion":
                case "WasTpActivationBannerShownAndTpTurnedOn":
                case "AllowBackgroundProcesses":
                case "CookieBannerHiderFeatureDisclaimerEnabled":
                    yield return kvp;
                    break;

                // For example "WebProtectionAdsCategoryEnabled" = "true" becomes
                // "WebProtection:AdsCategoryEnabled" = "true": the prefix is stripped and replaced
                // by the section.
                case "WebProtectionAdsCategoryEnabled":
                    yield return new KeyValuePair<string, string>(
                        $"{WebProtectionSection}:AdsCategoryEnabled", kvp.Value);
                    break;
                case "WebProtectionTrackerCategoryEnabled":
                    yield return new KeyValuePair<string, string>(
                        $"{WebProtectionSection}:TrackerCategoryEnabled", kvp.Value);
                    break;
                case "WebProtectionCookieBannerHiderCategoryEnabled":
                    yield return new KeyValuePair<string, string>(
                        $"{WebProtectionSection}:CookieBannerHiderCategoryEnabled", kvp.Value);
                    break;
                case "WebProtectionTrackingUrlsCategoryEnabled":
                    yield return new KeyValuePair<string, string>(
                        $"{WebProtectionSection}:TrackingUrlsCategoryEnabled", kvp.Value);
                    break;
                case "WebProtectionMalwareCategoryEnabled":
                    yield return new KeyValuePair<string, string>(
                        $"{WebProtectionSection}:MalwareCategoryEnabled", kvp.Value);
                    break;
                case "WebProtectionScamDetectionCategoryEnabled":
                    yield return new KeyValuePair<string, string>(
                        $"{WebProtectionSection}:ScamDetectionCategoryEnabled", kvp.Value);
                    break;
                case "WebProtectionPreemptiveScanCategoryEnabled":
                    yield return new KeyValuePair<string, string>(
                        $"{WebProtectionSection}:PreemptiveScanCategoryEnabled", kvp.Value);
                    break;
                case "WebProtectionCryptoWalletAddressCheckerCategoryEnabled":
                    yield return new KeyValuePair<string, string>(
                        $"{WebProtectionSection}:CryptoWalletAddressCheckerCategoryEnabled", kvp.Value);
                    break;
                case "WebProtectionSessionHijackCategoryEnabled":
                    yield return new KeyValuePair<string, string>(
                        $"{WebProtectionSection}:SessionHijackCategoryEnabled", kvp.Value);
                    break;
                // This key and EmailProtectionCategoryEnabled have no WebProtection prefix but
                // still go into that section under their full names.
                case "CryptoWalletAddressCheckerEnabledOnFirstTimeUse":
                    yield return new KeyValuePair<string, string>(
                        $"{WebProtectionSection}:CryptoWalletAddressCheckerEnabledOnFirstTimeUse", kvp.Value);
                    break;
                case "EmailProtectionCategoryEnabled":
                    yield return new KeyValuePair<string, string>(
                        $"{WebProtectionSection}:EmailProtectionCategoryEnabled", kvp.Value);
                    break;

                // The ThreatProtection prefix is dropped, so
                // "ThreatProtectionFileProtectionEnabled" becomes
                // "AntiMalware:FileProtectionEnabled".
                case "ThreatProtectionFileProtectionEnabled":
                    yield return new KeyValuePair<string, string>(
                        $"{AntiMalwareSection}:FileProtectionEnabled", kvp.Value);
                    break;
                // Names without that prefix keep their full name inside the AntiMalware section.
                case "FilesDeepScanEnabled":
                    yield return new KeyValuePair<string, string>(
                        $"{AntiMalwareSection}:FilesDeepScanEnabled", kvp.Value);
                    break;
                case "ThreatProtectionVulnerabilityDetectionEnabled":
                    yield return new KeyValuePair<string, string>(
                        $"{AntiMalwareSection}:VulnerabilityDetectionEnabled", kvp.Value);
                    break;
                case "ThreatProtectionDeepScanFeatureUserNotified":
                    yield return new KeyValuePair<string, string>(
                        $"{AntiMalwareSection}:DeepScanFeatureUserNotified", kvp.Value);
                    break;
                case "VulnerabilityDetectionAppsHistory":
                    yield return new KeyValuePair<string, string>(
                        $"{AntiMalwareSection}:VulnerabilityDetectionAppsHistory", kvp.Value);
                    break;
            }
        }
    }
}
