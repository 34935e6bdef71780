/*
 * Turns the scan service's current message into localized card text; any message not listed gives
 * an empty string.
 */
using BrareVan.LorbeRel.ThreatProtection.UI.Localization;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan
{
    internal static class SystemScanServiceExtensions
    {
        /// <summary>
        /// Only FilesScanned takes an argument. The scanned-file count is formatted with N0 in the
        /// user's locale and fills the translated template, so 1234567 becomes 1,234,567 under a
        /// culture that groups digits with commas.
        /// </summary>
        public static string GetMessageText(this ISystemScanService systemScanService) =>
            systemScanService.Message switch
            {
                SystemScanMessage.CheckingForMalware => ThreatProtectionTranslationKeys.ProtectSystemScanCardCheckingForMalwareText.GetEnumValue(),
                SystemScanMessage.CheckingForVulnerabilities => ThreatProtectionTranslationKeys.ProtectSystemScanCardCheckingForVulnerabilitiesText.GetEnumValue(),
                SystemScanMessage.FilesScanned => ThreatProtectionTranslationKeys.ProtectSystemScanCardFilesScannedText.GetEnumFormattedValue(
                    systemScanService.ScannedFilesCount.ToString("N0", WindowsUserLocale.Culture)),
                SystemScanMessage.FirstScanMayTakeLonger => ThreatProtectionTranslationKeys.ProtectSystemScanCardFirstScanText.GetEnumValue(),
                _ => string.Empty,
            };
    }
}
