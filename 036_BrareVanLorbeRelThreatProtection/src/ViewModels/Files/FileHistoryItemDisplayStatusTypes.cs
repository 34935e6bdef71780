using BrareVan.LorbeRel.ThreatProtection.UI.Models;
namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Files
{

    /// <summary>
    /// Display status of a history entry; each member carries the translation key for its label, so
    /// a new member needs its own key attribute.
    /// </summary>
    public enum FileHistoryItemDisplayStatusTypes
    {
        /// <summary>
        /// Set to -1 so that it stays outside the 0-based range of known outcomes, leaving 0 for
        /// Clean.
        /// </summary>
        [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtectionFileProtection_UnknownStatus)] UnknownAction = -1,
        /// <summary>
        /// Scanned file did not contain malware.
        /// </summary>
        [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtection_FileScanStatus_Clean)] Clean = 0,
        /// <summary>
        /// FileSO could not complete malware detection.
        /// </summary>
        [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtection_FileScanStatus_Failed)] Failed = 1,
        /// <summary>
        /// IoC: File extension was double e.g. "PKEF.zip.exe".
        /// </summary>
        [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtection_FileScanStatus_DoubleExtension)] DoubleExtension = 2,
        /// <summary>
        /// Malware was just deleted from the disk.
        /// </summary>
        [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtection_FileScanStatus_MalwareJustDeleted)] MalwareDeleted = 3,
        /// <summary>
        /// Malware deletion failed.
        /// </summary>
        [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtection_FileScanStatus_MalwareDeletionFailed)] MalwareDeletionFailed = 4,
        /// <summary>
        /// User had requested execution of malware, and the file is generally allowed.
        /// </summary>
        [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtection_FileScanStatus_ThreatAllowed)] ThreatAllowed = 5
    }
}
