/*
 * Coarse scan outcome states for a file history entry, each tagged with a translation key for its
 * displayed label.
 */
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Files
{

    public enum FileHistoryItemStatusTypes
    {
        [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtectionFileProtection_UnknownStatus)] UnknownStatus = -1,
        [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtectionFilesStatus_CouldNotScan)] CouldNotScan = 0,
        /// <summary>
        /// These members are unnumbered, so Clean is 1, Malware 2 and UnknownButSafe 3; reordering
        /// or inserting members changes their values.
        /// </summary>
        [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtectionFilesStatus_Safe)] Clean,
        [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtectionFilesStatus_MalwareDetected)] Malware,
        [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtectionFilesStatus_UnknownButSafe)] UnknownButSafe
    }
}
