/*
 * Handles callbacks from the file scanner: it decides what to do with each detected malicious
 * file, reports the outcome, and forwards system scan progress to the status tracker.
 * OnMalwareDetected picks Delete or Quarantine from the two settings, asking the user only when
 * neither is enabled, and stores the choice under the file's Uuid. OnMalwareDeleted reads that
 * stored choice back to tell whether a quarantine or a deletion happened. File events and
 * history-updated notices are published with one shared cancellation token, which Reset cancels
 * and replaces.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using PrineVan;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.Core.Interfaces;
using ThreatProtection.Contracts.FileProtection;
using ThreatProtectionService.PrineVan.Exceptions;
using Action = PrineVan.Action;
using FileInfo = PrineVan.FileInfo;
using ScanResult = PrineVan.ScanResult;
using ScanStatus = PrineVan.ScanStatus;

using Result = PrineVan.Result;
namespace ThreatProtectionService.PrineVan.FileProtection;

public class FileProtectionCallbackHandler : IFileProtectionCallbackHandler
{
    private readonly ILogger<FileProtectionCallbackHandler> _log;
    private readonly IEventSource _events;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly ISystemScanStatusTracker _systemScanStatusTracker;
    private readonly IQuery _query;
    /// <summary>
    /// Shared by every publish and query this handler starts, so that Reset can cancel all of them
    /// at once.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;
    /// <summary>
    /// Links each detection to its later deletion callback by file Uuid; it is concurrent because
    /// the callbacks may arrive on different threads.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, MalwareAction> _chosenActions;

    public FileProtectionCallbackHandler(
        ILogger<FileProtectionCallbackHandler> log,
        IQuery query,
        IDeveloperAnalytics developerAnalytics,
        ISystemScanStatusTracker systemScanStatusTracker,
        IEventSource events)
    {
        _log = log;
        _events = events;
        _developerAnalytics = developerAnalytics;
        _systemScanStatusTracker = systemScanStatusTracker;
        _query = query;
        _cancellationTokenSource = new();
        _chosenActions = new ();
    }

    /// <summary>
    /// These are write-only from outside, and auto-delete takes precedence over quarantine when
    /// choosing an action.
    /// </summary>
    public bool AutoDeleteMaliciousFileEnabled { private get; set; }
    public bool QuarantineEnabled { private get; set; }

    public void OnScanStart(FileInfo fileInfo)
    {
    }

    public MalwareAction OnMalwareDetected(
        FileInfo fileInfo,
        List<ScanResult> scanResults)
    {
        // Example: with AutoDelete false and Quarantine true this returns Quarantine, and with
        // both false it asks the user.
        MalwareAction ChooseAction()
        {
            if (AutoDeleteMaliciousFileEnabled)
            {
                return MalwareAction.Delete;
            }

            if (!QuarantineEnabled)
            {
                return ShowDeleteMalwareFilePopup();
            }

            return MalwareAction.Quarantine;
        }

        // Any exception while asking the user, including a cancelled query, falls back to
        // Quarantine, so a detection always gets an action.
        MalwareAction ShowDeleteMalwareFilePopup()
        {
            try
            {
                _log.LogInformation("Sending delete malware confirmation request");
                return IsDeleteRequestedByUser(fileInfo.FilePath, fileInfo.DetectionTime)
                    ? MalwareAction.Delete
                    : MalwareAction.Quarantine;
            }
            catch (Exception ex)
            {
                _log.LogErrorReport(ex, "Failed to get delete malware confirmation response");
                return MalwareAction.Quarantine;
            }
        }

        // Published before choosing an action, so listeners refresh before the user query, which
        // may block for a long time.
        PublishHistoryUpdated();
        var action = ChooseAction();
        // Overwrites any earlier choice recorded for the same Uuid.
        _chosenActions[fileInfo.Uuid] = action;
        return action;
    }

    public void OnMalwareDeleted(FileInfo fileInfo, Result result)
    {
        // With no recorded choice, for example after Reset, this infers quarantine from the
        // current settings, so with neither setting enabled the outcome is treated as a deletion.
        var weWereQuaranting = _chosenActions.TryRemove(fileInfo.Uuid, out var action)
            ? action == MalwareAction.Quarantine
            : QuarantineEnabled && !AutoDeleteMaliciousFileEnabled;

        // A quarantine counts as successful on Success or on the numeric result 315, but a
        // deletion counts only on Success. For example, a deletion that returns 315 takes the
        // failure branch.
        if (weWereQuaranting && result is Result.Success or (Result)315)
        {
            _log.LogInformation("Quarantined malicious file {Id}: {Result}", fileInfo.Uuid, result);
            SendEvent(FileActivityEventType.MaliciousFileQuarantine, fileInfo);
            _developerAnalytics.SendDeveloperAnalyticsEvent("Malicious file has been quarantined", LogLevel.Information);
        }
        else if (result == Result.Success)
        {
            _log.LogInformation("Deleted malicious file {Id}", fileInfo.Uuid);
            SendEvent(FileActivityEventType.MaliciousFileDeletion, fileInfo);
        }
        else
        {
            _log.LogWarning(
                "Failed to {Action} malicious file {Id}: {Result}",
                weWereQuaranting ? "quarantine" : "delete",
                fileInfo.Uuid,
                result);
            SendEvent(FileActivityEventType.MaliciousFileResolutionFailed, fileInfo);
        }

        PublishHistoryUpdated();
    }

    public void OnScanEnd(FileInfo fileInfo, List<ScanResult> scanResults)
    {
        SendEvent(FileActivityEventType.ScanEndDetected, fileInfo);
        _log.LogInformation("Scan ended");
        // The status comes from the result whose name matches this file, and Error is used when
        // there is none. Any Malware result in the list then overrides it.
        var currentFileResult = scanResults.FirstOrDefault(x => x.FileName == fileInfo.FilePath);
        var currentFileStatus = currentFileResult?.Status ?? ScanStatus.Error;
        if (scanResults.Any(x => x.Status == ScanStatus.Malware))
        {
            currentFileStatus = ScanStatus.Malware;
        }

        switch (currentFileStatus)
        {
            case ScanStatus.Malware:
                PublishHistoryUpdated();
                break;
            case ScanStatus.Error:
                _log.LogErrorReport(
                    new PrineVanFileScanException(
                        $"PrineVan scan ended with an error, error id: {currentFileResult?.Details?.ErrorId.ToString() ?? "none"}")
                        .StampStackTrace(),
                    "PrineVan encountered an error, scan status unknown");
                break;
            case ScanStatus.Success:
                var actionTaken = currentFileResult?.ActionTaken;
                // A deep scan is requested only when this file's action was Cancelled and some
                // result carries that specific user message id.
                if (actionTaken is Action.Cancelled)
                {
                    if (scanResults.Any(sr => sr.Details?.UserMessageId is 322371586))
                    {
                        _log.LogDebug("Deep Scan requested");
                        SendEvent(FileActivityEventType.DeepScanNeededDetected, fileInfo);
                    }
                }
                break;
            case ScanStatus.Any:
                _log.LogWarning("Received NgScanStatus.Any, should not happen");
                break;
            case ScanStatus.Cancelled:
                _log.LogWarning("Received NgScanStatus.Cancelled, should not happen");
                break;
            case ScanStatus.Indeterminate:
            // Indeterminate and any unlisted status end up here, and the event is sent only if
            // some result is actually Indeterminate.
            default:
                if (scanResults.Any(x => x.Status == ScanStatus.Indeterminate))
                {
                    SendEvent(FileActivityEventType.IndeterminateFileDetected, fileInfo);
                }
                break;
        }

        // Runs for every status, so the Malware case publishes the history notice twice.
        PublishHistoryUpdated();
    }

    public void OnSystemScanCompleted(SystemScanProgress finalStats, Result result)
    {
        _log.LogInformation("System Scan completed result: {Result}", result.ToString());
        _log.LogInformation("Completed: Files scanned: {0}. Errors: {1}. Files skipped: {2}. Malware found: {3}",
            finalStats.FilesScanned,
            finalStats.Errors,
            finalStats.FilesSkipped,
            finalStats.MalwareFound);
        // The tracker receives both the engine result and the final counters.
        _systemScanStatusTracker.Complete(result, finalStats);
    }

    public void OnSystemScanProgress(SystemScanProgress progress)
    {
        _log.LogDebug("Progress: Files scanned: {0}. Errors: {1}. Files skipped: {2}. Malware found: {3}",
            progress.FilesScanned,
            progress.Errors,
            progress.FilesSkipped,
            progress.MalwareFound);
        _systemScanStatusTracker.ReportProgress(progress);
    }

    private void SendEvent(FileActivityEventType eventType, FileInfo file)
    {
        // Maps the engine's file info onto the event payload, using the detection time as the scan
        // date.
        var fileInfo = new FileScanInfo
        {
            FileActivityType = eventType,
            ScanDate = file.DetectionTime,
            FilePath = file.FilePath,
            Id = file.Uuid
        };
        // The publish is started and not awaited, so the callback returns without waiting for
        // delivery.
        _events.Publish(fileInfo, PrineVanUnknownException.FromPipeError, _cancellationTokenSource.Token)
            .ConfigureAwait(false);
    }

    private void PublishHistoryUpdated()
    {
        _events.Publish(new FileHistoryUpdated(), PrineVanUnknownException.FromPipeError, _cancellationTokenSource.Token)
            .ConfigureAwait(false);
    }

    private bool IsDeleteRequestedByUser(string filePath, in DateTime scanDate)
    {
        // Sent as a detection event, which the responder answers with the user's delete choice.
        var request = new FileScanInfo
        {
            FilePath = filePath,
            FileActivityType = FileActivityEventType.MaliciousFileDetection,
            ScanDate = scanDate,
        };
        // Blocks the callback thread until a reply arrives or the query fails, and a failure
        // propagates to ShowDeleteMalwareFilePopup. The QueryOptions carries a one-day span.
        var result = _query.Query<FileScanInfo, DeleteFileConfirmationResponse>(
                request,
                PrineVanUnknownException.FromPipeError,
                new QueryOptions(TimeSpan.FromDays(1)),
                _cancellationTokenSource.Token)
            .GetAwaiter()
            .GetResult();
        // Only DeleteFile means delete; any other choice leads the caller to quarantine.
        return result.UserChoice == MalwareUserChoice.DeleteFile;
    }

    public void Reset()
    {
        // Cancels the token held by pending publishes and queries, then creates a fresh source so
        // later calls do not start out cancelled. Clearing the choices makes later deletion
        // callbacks fall back to the settings.
        _cancellationTokenSource.Cancel();
        _cancellationTokenSource = new();
        _chosenActions.Clear();
    }
}
