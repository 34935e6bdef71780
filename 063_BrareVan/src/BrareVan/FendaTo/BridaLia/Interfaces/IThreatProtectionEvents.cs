/*
 * Declares a single threat-protection event for a scanned file, with an optional deletion status
 * alongside the scan id and status.
 */
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

#nullable disable

namespace BrareVan.FendaTo.BridaLia.Interfaces;

public interface IThreatProtectionEvents
{
    BridaLiaAnalyticsResult FileScannerCheckFile(moose.bridalia.BridaliaDeletionStatus? deletionStatus, string fileName, string scanId, moose.bridalia.BridaliaScanStatus scanStatus);
}
