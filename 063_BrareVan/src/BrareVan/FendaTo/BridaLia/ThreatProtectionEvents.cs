/*
 * Reports a file scanner check as a service quality event and returns the library's result
 * converted by AnalyticsResultHelper.ParseResult.
 */
using BrareVan.FendaTo.Core;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.FendaTo.BridaLia.Extensions;
using BrareVan.FendaTo.BridaLia.Interfaces;

namespace BrareVan.FendaTo.BridaLia;

public class ThreatProtectionEvents : IThreatProtectionEvents
{
    public BridaLiaAnalyticsResult FileScannerCheckFile(
       moose.bridalia.BridaliaDeletionStatus? deletionStatus,
       string fileName,
       string scanId,
       moose.bridalia.BridaliaScanStatus scanStatus)
    {
        // The file name is sent as its ComputeSha256Hash value, and a null hash or a null scan id
        // becomes an empty string. The trigger is always App and the final argument is always
        // empty.
        return AnalyticsResultHelper.ParseResult(moose.bridalia.Bridalia.BridaliaSendServiceQualityTpFileScannerCheckFile(
            moose.bridalia.BridaliaEventTrigger.App,
            fileName.ComputeSha256Hash() ?? string.Empty,
            scanId ?? string.Empty,
            scanStatus,
            deletionStatus,
            ""
        ));
    }
}
