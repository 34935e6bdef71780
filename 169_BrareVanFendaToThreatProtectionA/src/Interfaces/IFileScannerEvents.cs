using BrareVan.FendaTo.ThreatProtectionApp.Enums;

namespace BrareVan.FendaTo.ThreatProtectionApp.Interfaces
{
    /// <summary>
    /// In FileScannerEvents, the file name is sent only as a SHA-256 hex digest.
    /// </summary>
    public interface IFileScannerEvents
    {
        /// <summary>
        /// Sends
        /// serviceQuality:fileScanner:checkFile
        /// /<param name="deletionStatus"> Add deletionStatus description </param>/
        /// /<param name="fileName"> Add fileName description </param>/
        /// /<param name="scanId"> Add scanId description </param>/
        /// /<param name="scanStatus"> Add scanStatus description </param>/
        /// </summary>
        ThreatProtectionAppAnalyticsResult FileScannerCheckFile(ThreatprotectionappDeletionStatus deletionStatus, string fileName, string scanId, ThreatprotectionappScanStatus scanStatus);
    }
}
