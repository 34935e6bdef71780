/*
 * Converts PrineVan engine file-scan records, hourly detection counts and system-scan progress
 * into the service's contract types. ToFileActivityDetails builds one record per entry, copying
 * its identity fields and deriving the threat type, outcome, action and a capped list of per-file
 * results through the private helpers. ToDailySummaries adds hourly counts up into local calendar
 * days, using the machine's current time zone. ToSystemScanStatus copies scan counters next to a
 * state chosen by the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ThreatProtection.Contracts.FileProtection;
using PrineVan;
using ScanResult = ThreatProtection.Contracts.FileProtection.ScanResult;
using NgScanStatus = PrineVan.ScanStatus;
using NgAction = PrineVan.Action;
using Result = PrineVan.Result;

namespace ThreatProtectionService.PrineVan.Configuration;

internal static class PrineVanFileProtectionMapper
{
    /// <summary>
    /// Caps the per-file results copied into one activity record; an entry with 250 detected or
    /// timed-out results yields only the first 100.
    /// </summary>
    private const int MaxScanResults = 100;

    public static FileActivityDetails[] ToFileActivityDetails(this IEnumerable<FileProtectionScanEntry> entries) =>
        entries.Select(entry => entry.ToFileActivityDetails()).ToArray();

    public static FileActivityDetails ToFileActivityDetails(this FileProtectionScanEntry entry)
    {
        return new FileActivityDetails
        {
            Id = entry.Id,
            FilePath = entry.Path,
            FileOrigin = entry.WhereFrom,
            ScanDate = entry.Timestamp,
            Threat = entry.ToThreatType(),
            Outcome = entry.ToScanOutcome(),
            Action = entry.ToFileAction(),
            ScanResults = entry.ToScanResults(),
        };
    }

    /// <summary>
    /// Checks run in a fixed order, and the first match wins: the last operation error, then the
    /// configured malicious action, then the engine's action, which is used only when malware was
    /// detected. For example, an entry whose last error is NgResOkRestoreFromQuarantine and whose
    /// action is QuarantinedAction reports Restored.
    /// </summary>
    private static FileAction ToFileAction(this FileProtectionScanEntry entry)
    {
        var fileAction = entry.LastOperationError switch
        {
            Result.NgResErrorFileNotFound => FileAction.Deleted,
            Result.NgResOkRestoreFromQuarantine => FileAction.Restored,
            Result.NgResOkRestoreFromClean => FileAction.Restored,
            _ => (FileAction?)null
        };

        if (fileAction != null)
        {
            return fileAction.Value;
        }

        // A CleanOnly or QuarantineOnly setting decides the action even when the scan found no
        // malware.
        fileAction = entry.MaliciousAction switch
        {
            MaliciousAction.CleanOnly => FileAction.Blocked,
            MaliciousAction.QuarantineOnly => FileAction.Quarantined,
            _ => (FileAction?)null
        };

        if (fileAction != null)
        {
            return fileAction.Value;
        }

        // A null scan result or any status other than malware detected reports NoAction, whatever
        // the engine's action says.
        if (entry.ScanResult is not NgScanStatus.NgScanMalwareDetected)
        {
            return FileAction.NoAction;
        }

        // An "already in quarantine" error, or an "already cleaned" error (moved or deleted),
        // turns the action into Removed; any other error still reports Quarantined or Cleaned.
        return entry.Action switch
        {
            NgAction.QuarantinedAction => entry.LastOperationError is Result.NgResErrorFileAlreadyInQuarantine
                ? FileAction.Removed
                : FileAction.Quarantined,
            NgAction.CleanedAction => entry.LastOperationError is Result.NgResErrorAlreadyCleanedMoved or Result.NgResErrorAlreadyCleanedDeleted
                ? FileAction.Removed
                : FileAction.Cleaned,
            NgAction.BlockedAction => FileAction.Blocked,
            _ => FileAction.NoAction
        };
    }

    /// <summary>
    /// Not-virus-format, timeout and engine-error results are reported as possibly malicious; a
    /// finished scan, a null result and all other statuses map to Unknown.
    /// </summary>
    private static ThreatType ToThreatType(this FileProtectionScanEntry entry)
    {
        return entry.ScanResult switch
        {
            NgScanStatus.NgScanMalwareDetected => ThreatType.Malware,
            NgScanStatus.NgScanNotVirusFormat or NgScanStatus.NgScanTimeOut or NgScanStatus.NgScanEngineError
                => ThreatType.PossiblyMalicious,
            _ => ThreatType.Unknown
        };
    }

    private static ScanOutcome ToScanOutcome(this FileProtectionScanEntry entry)
    {
        // Failure is tested first, so a failed entry whose result is still in progress reports
        // FileNotProcessed.
        if (entry.State is EntryState.StateFinishedWithFailure ||
            entry.ScanResult is NgScanStatus.NgScanNotListed)
            return ScanOutcome.FileNotProcessed;

        // A null result or a canceled scan counts as in progress, not as completed.
        if (entry.ScanResult is null or NgScanStatus.NgScanInProgress or NgScanStatus.NgScanCanceled)
            return ScanOutcome.InProgress;

        return ScanOutcome.Completed;
    }

    private static ScanResult[] ToScanResults(this FileProtectionScanEntry entry)
    {
        // The filter runs before Take, so the cap counts only the kept malware and timeout
        // results, and each one gets an empty ScanDetails.
        return entry.Results
            .Where(result => result.ScanStatus is NgScanStatus.NgScanMalwareDetected or NgScanStatus.NgScanTimeOut)
            .Take(MaxScanResults)
            .Select(result => new ScanResult
            {
                FileName = Path.GetFileName(result.Name),
                Path = result.Name,
                Status = result.ScanStatus.ToScanStatus(),
                Details = new ScanDetails()
            })
            .ToArray();
    }

    private static ThreatProtection.Contracts.FileProtection.ScanStatus ToScanStatus(this NgScanStatus scanStatus)
    {
        // ToScanResults sends only MalwareDetected and TimeOut here; statuses without an arm, such
        // as canceled, fall through to Clean.
        return scanStatus switch
        {
            NgScanStatus.NgScanInProgress => ThreatProtection.Contracts.FileProtection.ScanStatus.Pending,
            NgScanStatus.NgScanFinished => ThreatProtection.Contracts.FileProtection.ScanStatus.Clean,
            NgScanStatus.NgScanNotListed => ThreatProtection.Contracts.FileProtection.ScanStatus.NotProcessed,
            NgScanStatus.NgScanEngineError => ThreatProtection.Contracts.FileProtection.ScanStatus.Error,
            NgScanStatus.NgScanMalwareDetected => ThreatProtection.Contracts.FileProtection.ScanStatus.Infected,
            NgScanStatus.NgScanNotVirusFormat => ThreatProtection.Contracts.FileProtection.ScanStatus.Skipped,
            NgScanStatus.NgScanTimeOut => ThreatProtection.Contracts.FileProtection.ScanStatus.TimedOut,
            _ => ThreatProtection.Contracts.FileProtection.ScanStatus.Clean
        };
    }

    public static FileProtectionDailySummary[] ToDailySummaries(this IEnumerable<FileProtectionHourlyStats> hourlyStats)
    {
        // Clearing the cached data makes TimeZoneInfo.Local re-read the system zone, so a zone
        // change is picked up.
        TimeZoneInfo.ClearCachedData();
        var localZone = TimeZoneInfo.Local;
        var dailyTotals = new Dictionary<DateOnly, int>();

        foreach (var entry in hourlyStats)
        {
            var date = ToLocalDate(entry.TimestampNs, localZone);
            // GetValueOrDefault gives 0 for the first hour seen on a day, and each Count is cast
            // to int before it is added.
            dailyTotals[date] = dailyTotals.GetValueOrDefault(date) + (int)entry.Count;
        }

        // Days come out in ascending order, and each Date is local midnight with an unspecified
        // DateTimeKind.
        return dailyTotals
            .OrderBy(entry => entry.Key)
            .Select(entry => new FileProtectionDailySummary
            {
                Date = entry.Key.ToDateTime(TimeOnly.MinValue),
                MalwareDetected = entry.Value
            })
            .ToArray();

        // Dividing nanoseconds by 100 gives .NET ticks: 1,700,000,000,000,000,000 ns becomes
        // 17,000,000,000,000,000 ticks, which is 1,700,000,000 seconds after the epoch. The UTC
        // time is converted to local time before the date is taken, so an hour near midnight UTC
        // can count toward the neighbouring local day.
        DateOnly ToLocalDate(ulong timestampNs, TimeZoneInfo localZone) =>
            DateOnly.FromDateTime(
                TimeZoneInfo.ConvertTimeFromUtc(
                    DateTimeOffset.UnixEpoch.AddTicks((long)(timestampNs / 100)).UtcDateTime,
                    localZone));
    }

    /// <summary>
    /// finishedOnItsOwn defaults to false, and the counters are copied from progress unchanged.
    /// </summary>
    public static SystemScanStatus ToSystemScanStatus(
        this SystemScanProgress progress,
        SystemScanState state,
        bool finishedOnItsOwn = false) => new()
    {
        State = state,
        FinishedOnItsOwn = finishedOnItsOwn,
        FilesScanned = progress.FilesScanned,
        FilesSkipped = progress.FilesSkipped,
        MalwareFound = progress.MalwareFound,
        Errors = progress.Errors
    };
}
