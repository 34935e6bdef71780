/*
 * Outcome of a file scan, with each member tagged with the translation key for its displayed
 * status text.
 */
namespace BrareVan.LorbeRel.ThreatProtection.UI.Models;

public enum ScanStatus
{
    [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtectionFilesStatus_Safe)]
    Clean,

    [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtectionFilesStatus_UnknownButSafe)]
    QuickScanned,

    [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtectionFilesStatus_MalwareDetected)]
    Malware,

    /// <summary>
    /// ScanCancelled reuses the files-action Canceled key, not a status key.
    /// </summary>
    [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtectionFilesAction_Canceled)]
    ScanCancelled,

    /// <summary>
    /// Error and NotSupported share the CouldNotScan key, so both show the same text.
    /// </summary>
    [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtectionFilesStatus_CouldNotScan)]
    Error,

    [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtectionFilesStatus_CouldNotScan)]
    NotSupported,

    /// <summary>
    /// Declared last, so DoubleExtension has the highest implicit value, 6.
    /// </summary>
    [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtectionFilesStatus_DoubleExtensionDetected)]
    DoubleExtension
}
