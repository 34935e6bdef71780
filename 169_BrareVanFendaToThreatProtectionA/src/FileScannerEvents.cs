/*
 * Reports one file-scanner check to the native library as an app-triggered event, sending the file
 * name only as its SHA-256 hex digest.
 */
using AnalyticContext = moosethreatprotectionappcsharp;

using BrareVan.FendaTo.ThreatProtectionApp.Interfaces;
using BrareVan.FendaTo.ThreatProtectionApp.Internal;
using BrareVan.FendaTo.ThreatProtectionApp.Extensions;
using BrareVan.FendaTo.ThreatProtectionApp.Enums;

namespace BrareVan.FendaTo.ThreatProtectionApp
{
    public class FileScannerEvents : IFileScannerEvents
    {
        public ThreatProtectionAppAnalyticsResult FileScannerCheckFile(ThreatprotectionappDeletionStatus deletionStatus, string fileName, string scanId, ThreatprotectionappScanStatus scanStatus)
        {
            // A null fileName is hashed as the empty string instead of throwing. scanId and both
            // statuses pass through unchanged.
            return AnalyticsResultHelper.ParseResult(AnalyticContext.threatprotectionapp_send_serviceQuality_fileScanner_checkFile(deletionStatus, ThreatprotectionappEventTrigger.ThreatprotectionappEventTriggerApp, fileName.ComputeSha256Hash(), scanId, scanStatus));
        }

    }
}
