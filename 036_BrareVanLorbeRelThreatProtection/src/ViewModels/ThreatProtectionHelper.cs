/*
 * Turns FileActivityDetails records into history-list models and status tuples, and prepares their
 * scan results for display. MapToHistoryList sends each record through the private GetStatus,
 * GetAction and GetDisplayStatus classifiers, while GetHistoryItemStatus picks a status type and
 * translated message from the threat kind. RemoveArchiveScanResultsFromDoubleExtension and
 * LocalizeScanResultMessage change a record in place; the first can cut ScanResults to one entry,
 * which turns off the prefix the second adds, so their call order changes the text.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Files;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.UI.Localization.Extensions;
using ThreatProtection.Contracts.FileProtection;
using ScanResult = ThreatProtection.Contracts.FileProtection.ScanResult;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels;

public static class ThreatProtectionHelper
{
    /// <summary>
    /// Projection is deferred, so each enumeration builds new FileHistoryItemModel objects and
    /// changes made to one pass are not seen in the next; the extension is split off FileName into
    /// FileExtension, and Model keeps the source record.
    /// </summary>
    public static IEnumerable<FileHistoryItemModel> MapToHistoryList(
        this IEnumerable<FileActivityDetails> result)
    {
        return result
            .Select(historyItem => new FileHistoryItemModel
            {
                Id = historyItem.Id,
                FileName = Path.GetFileNameWithoutExtension(historyItem.FilePath),
                FileExtension = Path.GetExtension(historyItem.FilePath),
                Status = GetStatus(historyItem),
                Action = GetAction(historyItem),
                DisplayStatus = GetDisplayStatus(historyItem),
                Model = historyItem
            });
    }

    /// <summary>
    /// Safe files get the FileIsSafe message; unknown files defer to GetUnknownItemStatus, keyed on
    /// Outcome, and dangerous files to GetMalwareItemStatus, keyed on Action; any other threat
    /// value yields Error with the unknown-status text.
    /// </summary>
    public static (FileStatusType, string) GetHistoryItemStatus(this FileActivityDetails item) =>
        item.Threat switch
        {
            ThreatType.UnknownFile => GetUnknownItemStatus(item),
            ThreatType.SafeFile => (FileStatusType.FileIsSafe,
                ThreatProtectionTranslationKeys.ThreatProtectionFileStatus_FileIsSafe.GetEnumValue()),
            ThreatType.DangerousFile => GetMalwareItemStatus(item),
            _ => (FileStatusType.Error, ThreatProtectionTranslationKeys.ThreatProtectionFileProtection_UnknownStatus.GetEnumValue()),
        };

    public static void LocalizeScanResultMessage(this FileActivityDetails item)
    {
        // Decided once for the whole array, so every result gets the same prefix choice; an empty
        // array loops zero times.
        bool areManyResults = item.ScanResults.Length > 1;

        foreach (var scanResult in item.ScanResults)
        {
            LocalizeScanResult(scanResult, areManyResults);
        }
    }

    private static void LocalizeScanResult(ScanResult scanResult, bool areManyResults)
    {
        string localizedMessage = string.Empty;

        // The enum name is built from UserMessageId, e.g. id 12 gives
        // ThreatProtectionFilesScanStatus_12; with no member of that name the message stays empty
        // and the record's own UserMessage is used.
        if (Enum.TryParse(
            $"ThreatProtectionFilesScanStatus_{scanResult.Details.UserMessageId}",
            out ThreatProtectionTranslationKeys messageKey))
        {
            localizedMessage = messageKey.GetEnumValue();
        }

        scanResult.Details.LocalizedMessage = string.IsNullOrWhiteSpace(localizedMessage) ? scanResult.Details.UserMessage : localizedMessage;

        // A malware result still blank after that fallback shows its status name and returns
        // early, so no prefix is added.
        if (scanResult.Status == ScanStatus.Malware && string.IsNullOrWhiteSpace(scanResult.Details.LocalizedMessage))
        {
            scanResult.Details.LocalizedMessage = scanResult.Status.ToString();
            return;
        }

        // Only with more than one result are these statuses prefixed by their translated name and
        // ". "; a single result keeps the bare message.
        if (scanResult.Status is ScanStatus.QuickScanned or ScanStatus.Clean or ScanStatus.DoubleExtension)
        {
            var status = areManyResults ? scanResult.Status.Translate() + ". " : string.Empty;
            scanResult.Details.LocalizedMessage = status + scanResult.Details.LocalizedMessage;
        }
    }

    /// <summary>
    /// Needs at least two results, the last one DoubleExtension, and every earlier one non-malware
    /// with a trimmed path differing, ignoring case, from the last one's trimmed path; then the
    /// record becomes SafeFile holding only the last result. If any earlier result is malware or
    /// shares that path, nothing changes.
    /// </summary>
    public static void RemoveArchiveScanResultsFromDoubleExtension(this FileActivityDetails item)
    {
        int resultsCount = item.ScanResults.Length;
        if (resultsCount <= 1)
        {
            return;
        }

        var lastScanResult = item.ScanResults.Last();
        // Paths are compared after RemoveEndIgnoringCase drops each result's own FileName from the
        // end.
        string lastScanResultPath = lastScanResult.Path.RemoveEndIgnoringCase(lastScanResult.FileName);

        if (lastScanResult.Status == ScanStatus.DoubleExtension &&
            item.ScanResults.Take(resultsCount - 1).All(r =>
                r.Status != ScanStatus.Malware &&
                !string.Equals(r.Path.RemoveEndIgnoringCase(r.FileName), lastScanResultPath, StringComparison.OrdinalIgnoreCase)))
        {
            item.Threat = ThreatType.SafeFile;
            item.ScanResults = [lastScanResult];
        }
    }

    /// <summary>
    /// A safe file with any DoubleExtension result, or an unknown file with a Clean outcome and no
    /// action, is reported as PotentiallyUnsafe rather than Clean or UnknownStatus.
    /// </summary>
    private static FileHistoryItemStatusTypes GetStatus(
        FileActivityDetails item) =>
        item.Threat switch
        {
            ThreatType.DangerousFile => FileHistoryItemStatusTypes.Malware,
            ThreatType.SafeFile => item.ScanResults.Any(x => x.Status == ScanStatus.DoubleExtension)
                ? FileHistoryItemStatusTypes.PotentiallyUnsafe
                : FileHistoryItemStatusTypes.Clean,
            ThreatType.UnknownFile => item is { Outcome: ScanOutcome.Clean, Action: FileAction.None }
                ? FileHistoryItemStatusTypes.PotentiallyUnsafe
                : FileHistoryItemStatusTypes.UnknownStatus,
            _ => FileHistoryItemStatusTypes.UnknownStatus
        };

    /// <summary>
    /// Only Action None looks at Outcome: Error means FailedToScan, anything else UnknownAction;
    /// unlisted actions such as Allowed also give UnknownAction.
    /// </summary>
    private static FileHistoryItemActionTypes GetAction(
        FileActivityDetails item) =>
        item.Action switch
        {
            FileAction.None => item.Outcome == ScanOutcome.Error
                ? FileHistoryItemActionTypes.FailedToScan
                : FileHistoryItemActionTypes.UnknownAction,
            FileAction.Deleted => FileHistoryItemActionTypes.Deleted,
            FileAction.FailedToDelete => FileHistoryItemActionTypes.FailedToDelete,
            _ => FileHistoryItemActionTypes.UnknownAction
        };

    /// <summary>
    /// Checks run in order: a dangerous file with Deleted, FailedToDelete or Allowed returns at
    /// once; then any Error result or UserMessageId 6 gives Failed; then safe files show
    /// DoubleExtension or Clean; anything else is Clean only with a QuickScanned result. E.g. a
    /// dangerous file with Action None and one Clean result, id not 6, ends as UnknownAction.
    /// </summary>
    private static FileHistoryItemDisplayStatusTypes GetDisplayStatus(FileActivityDetails item)
    {
        if (item?.Threat == ThreatType.DangerousFile)
        {
            switch (item.Action)
            {
                case FileAction.Deleted:
                    return FileHistoryItemDisplayStatusTypes.MalwareDeleted;
                case FileAction.FailedToDelete:
                    return FileHistoryItemDisplayStatusTypes.MalwareDeletionFailed;
                case FileAction.Allowed:
                    return FileHistoryItemDisplayStatusTypes.ThreatAllowed;
            }
        }

        var hasFailedScanResults = item.ScanResults.Any(x => x.Status == ScanStatus.Error || x.Details.UserMessageId == 6);
        if (hasFailedScanResults)
        {
            return FileHistoryItemDisplayStatusTypes.Failed;
        }

        if (item.Threat == ThreatType.SafeFile)
        {
            var hasDoubleExtensionResult = item.ScanResults.Any(x => x.Status == ScanStatus.DoubleExtension);
            return hasDoubleExtensionResult ? FileHistoryItemDisplayStatusTypes.DoubleExtension : FileHistoryItemDisplayStatusTypes.Clean;
        }

        var hasQuickScannedResults = item.ScanResults.Any(x => x.Status == ScanStatus.QuickScanned);
        if (!hasQuickScannedResults)
        {
            return FileHistoryItemDisplayStatusTypes.UnknownAction;
        }

        return FileHistoryItemDisplayStatusTypes.Clean;
    }

    private static (FileStatusType StatusType, string UserMessage) GetUnknownItemStatus(FileActivityDetails item) =>
        item.Outcome switch
        {
            ScanOutcome.Clean => (FileStatusType.Clean, ThreatProtectionTranslationKeys.ThreatProtectionFileStatus_FileIsSafe.GetEnumValue()),
            ScanOutcome.UnknownFile or ScanOutcome.Error => (FileStatusType.CouldNotScan, ThreatProtectionTranslationKeys.ThreatProtectionFilesStatus_CouldNotScan.GetEnumValue()),
            _ => (FileStatusType.Error, ThreatProtectionTranslationKeys.ThreatProtectionFileProtection_UnknownStatus.GetEnumValue())
        };

    private static (FileStatusType StatusType, string UserMessage) GetMalwareItemStatus(FileActivityDetails item) =>
        item.Action switch
        {
            FileAction.Deleted => (FileStatusType.Deleted, ThreatProtectionTranslationKeys.ThreatProtectionFileStatus_FileDeleted.GetEnumValue()),
            FileAction.FailedToDelete => (FileStatusType.FailedToDelete, ThreatProtectionTranslationKeys.ThreatProtectionFileStatus_FileFailedToDelete.GetEnumValue()),
            FileAction.Allowed => (FileStatusType.Allowed, ThreatProtectionTranslationKeys.ThreatProtectionFileStatus_FileAllowed.GetEnumValue()),
            _ => (FileStatusType.Error, ThreatProtectionTranslationKeys.ThreatProtectionFileProtection_UnknownStatus.GetEnumValue())
        };
}
