/*
 * Converts PrineVan engine scan results into FileProtection contract objects, mapping each status
 * one-to-one and copying details with the user message id rebased.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ThreatProtection.Contracts.FileProtection;

namespace ThreatProtectionService.PrineVan.FileProtection;

/// <summary>
/// Extension methods that turn PrineVan engine scan results into the service's FileProtection
/// contract types.
/// </summary>
public static class FileProtectionContractAdapter
{
    /// <summary>
    /// Base subtracted from engine user message ids so contract ids start from zero.
    /// </summary>
    private const int MessageIdBase = 0x13370000;
    /// <summary>
    /// Returns one contract result per input, in the same order; an empty list gives an empty
    /// array. FileName keeps only the last path segment, while Path keeps the full engine string.
    /// </summary>
    public static ScanResult[] ToScanResult(this List<global::PrineVan.ScanResult> scanResult)
        => scanResult.Select(result => new ScanResult
        {
            FileName = Path.GetFileName(result.FileName),
            Path = result.FileName,
            Status = ToScanStatus(result.Status),
            Details = ToScanDetails(result.Details),
            FileSize = (long)result.FileSize,
            ScanDuration = (int)result.ScanDuration,
            Hash = result.Hash
        }).ToArray();

    /// <summary>
    /// Any status without an arm here throws, so a new engine status needs a matching mapping.
    /// </summary>
    private static ScanStatus ToScanStatus(this global::PrineVan.ScanStatus scanStatus)
        => scanStatus switch
        {
            global::PrineVan.ScanStatus.Clean => ScanStatus.Clean,
            global::PrineVan.ScanStatus.Infected => ScanStatus.Infected,
            global::PrineVan.ScanStatus.Failed => ScanStatus.Failed,
            global::PrineVan.ScanStatus.Cancelled => ScanStatus.Cancelled,
            global::PrineVan.ScanStatus.Warning => ScanStatus.Warning,
            global::PrineVan.ScanStatus.Partial => ScanStatus.Partial,
            global::PrineVan.ScanStatus.PendingReboot => ScanStatus.PendingReboot,
            _ => throw new ArgumentOutOfRangeException(nameof(scanStatus), scanStatus, null)
        };

    /// <summary>
    /// The user message id is rebased: engine id 0x13370005 becomes 5, and an id below the base
    /// becomes negative.
    /// </summary>
    private static ScanDetails ToScanDetails(this global::PrineVan.ScanResult.ScanResultDetails scanResultDetails)
        => new()
        {
            ErrorId = (int)scanResultDetails.ErrorId,
            UserMessageId = (int)scanResultDetails.UserMessageId - MessageIdBase,
            UserMessage = scanResultDetails.UserMessage
        };
}
