/*
 * Finishes the handling of a scanned file. When a detection command arrives, it looks up the
 * in-progress record by path and sets the action: none, deleted or ignored. It publishes
 * file-activity events and stores the record in the activity history if it qualifies. It also
 * listens on the event target for delete-confirmation replies, which reload the stored record by
 * id and then delete or ignore the file. The subscription made in the constructor lasts until
 * Dispose.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ThreatProtection.Contracts.FileProtection;
using ThreatProtectionService.Core.Interfaces.FileActivity;
using ThreatProtectionService.Core.Interfaces.FileMonitor;
using ThreatProtectionService.Core.Messages;
using ThreatProtectionService.Domain.Interfaces;

namespace ThreatProtectionService.Domain.Handlers;

public class PostFileDetectionCommandHandler : INotificationHandler<PostFileDetectionCommand>, IDisposable
{
    private readonly IFileActivityRepository _filesActivityRepository;
    private readonly IFilesBeingProcessedRepository _filesBeingProcessedRepository;
    private readonly ILogger<PostFileDetectionCommandHandler> _logger;
    private readonly IFileMonitoringAdapter _fileMonitoringAdapter;
    private readonly IFileExistsChecker _fileExistsChecker;
    private readonly IThreatTypeConverter _typeConverter;
    private readonly IEventSource _eventSource;
    private readonly IEventTarget _eventTarget;

    public PostFileDetectionCommandHandler(
        ILogger<PostFileDetectionCommandHandler> logger,
        IFileActivityRepository filesActivityRepository,
        IFileMonitoringAdapter fileMonitoringAdapter,
        IFileExistsChecker fileExistsChecker,
        IFilesBeingProcessedRepository filesBeingProcessedRepository,
        IThreatTypeConverter typeConverter,
        IEventSource eventSource,
        IEventTarget eventTarget)
    {
        _logger = logger;
        _filesActivityRepository = filesActivityRepository;
        _filesBeingProcessedRepository = filesBeingProcessedRepository;
        _fileMonitoringAdapter = fileMonitoringAdapter;
        _fileExistsChecker = fileExistsChecker;
        _typeConverter = typeConverter;
        _eventSource = eventSource;
        _eventTarget = eventTarget;

        // The subscription is only removed in Dispose, so each instance needs disposing once it is
        // no longer used.
        _eventTarget.Subscribe<DeleteFileConfirmationResponse>(DeleteFileHandle);
    }

    public Task Handle(PostFileDetectionCommand notification, CancellationToken cancellationToken)
    {
        // Any failure inside is caught and logged, and a completed task is returned either way, so
        // the publisher never sees an exception from this handler.
        try
        {
            var file = _filesBeingProcessedRepository.Retrieve(notification.FilePath);
            // With no in-progress record there is nothing to finish, so the command is dropped
            // after logging.
            if (file == null)
            {
                _logger.LogError("[{FilePath}] not found in FileBeingProcessedRepo", notification.FilePath);
                return Task.CompletedTask;
            }

            _logger.LogDebug("Finishing to process [{FilePath}]", file.FilePath);

            var threat = _typeConverter.Convert(notification.ScanResult);
            if (threat == ThreatType.File)
            {
                _logger.LogWarning(
                    "Driver timed out while scanning file, but received [{Threat}] scan result.",
                    file.Threat);
            }

            // The record's own threat decides the branch first. Anything not Dangerous gets
            // NoAction. A Dangerous record is deleted only when the converted scan result is also
            // Dangerous; otherwise it is marked Ignored.
            if (file.Threat != ThreatType.Dangerous)
            {
                file.Action = FileAction.NoAction;

                if (file.ScanResults.Any(x => x.Status == ScanStatus.Deferred))
                {
                    SendEvent(file, FileActivityEventType.ScanDeferred);
                }
            }
            else if (threat == ThreatType.Dangerous)
            {
                DeleteMalware(file);
            }
            else
            {
                file.Action = FileAction.Ignored;
            }

            // This runs after the action is set because the deep-scan check requires NoAction, so
            // deleted or ignored files never trigger it.
            NotifyIfDeepScanIsRequired(file);

            _logger.LogDebug(
                "Storing history [{FileName}] [{Outcome}] [{Threat}] [{Action}]...",
                Path.GetFileName(file.FilePath),
                file.Outcome,
                file.Threat,
                file.Action);

            // Saving comes last so the stored record carries the final action and any deletion
            // result.
            if (ShouldScanActivityBeSaved(file))
            {
                _filesActivityRepository.AddOrUpdate(file);
            }
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed to handle file detection command");
        }

        return Task.CompletedTask;
    }

    public Task DeleteFileHandle(DeleteFileConfirmationResponse notification)
    {
        // The lookup uses the id in the history repository, not the path; the path in the log
        // message comes from the notification.
        var file = _filesActivityRepository.GetById(notification.Id);
        if (file == null)
        {
            _logger.LogError("[{FilePath}] not found in FileActivityRepository", notification.FilePath);
            return Task.CompletedTask;
        }

        // Any choice other than Delete marks the file Ignored. Update is used rather than
        // AddOrUpdate because the record was just found.
        if (notification.UserChoice == MalwareUserChoice.Delete)
        {
            DeleteMalware(file);
        }
        else
        {
            file.Action = FileAction.Ignored;
        }

        _filesActivityRepository.Update(file);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Sets Deleted or Failed on the record and publishes the matching event; persisting the record
    /// is left to the caller.
    /// </summary>
    private void DeleteMalware(FileActivityDetails fileInfo)
    {
        if (DeleteFile(fileInfo.FilePath))
        {
            fileInfo.Action = FileAction.Deleted;
            SendEvent(fileInfo, FileActivityEventType.MalwareDeleted);
        }
        else
        {
            fileInfo.Action = FileAction.Failed;
            SendEvent(fileInfo, FileActivityEventType.MalwareDeletionFailed);
        }
    }

    private void NotifyIfDeepScanIsRequired(FileActivityDetails fileInfo)
    {
        // All five conditions must hold, including at least one scan result whose user message id
        // is 2. A null record simply publishes nothing.
        if ((fileInfo != null)
            && (fileInfo.Threat == ThreatType.File)
            && (fileInfo.Outcome == ScanOutcome.Results)
            && (fileInfo.Action == FileAction.NoAction)
            && fileInfo.ScanResults.Any(scanResult => scanResult.Details.UserMessageId == 2))
        {
            SendEvent(fileInfo, FileActivityEventType.DeepScanRequired);
        }
    }

    private void SendEvent(FileActivityDetails details, FileActivityEventType eventType)
    {
        // Only the id, path, scan date and event type are sent; threat and action are not part of
        // the event.
        _eventSource.Publish(new FileScanInfo
        {
            Id = details.Id,
            FileActivityType = eventType,
            FilePath = details.FilePath,
            ScanDate = details.ScanDate,
        });
    }

    private bool DeleteFile(string filePath)
    {
        _logger.LogDebug("Trying to delete [{FilePath}]", filePath);

        try
        {
            // Deletion counts only when the adapter reports success and the file is then absent.
            // An adapter result of true with the file still present returns false, as does a
            // thrown exception.
            if (_fileMonitoringAdapter.DeleteFile(filePath) && !_fileExistsChecker.FileExists(filePath))
            {
                return true;
            }

            _logger.LogError("Failed to delete the file");
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed to delete the file");
        }

        return false;
    }

    private static bool ShouldScanActivityBeSaved(FileActivityDetails fileInfo)
    {
        // Files outside the drive are never stored, whatever their scan results.
        if (fileInfo.Outcome == ScanOutcome.FileOutsideDrive)
        {
            return false;
        }

        // The record is saved unless every result can be skipped, meaning message id 1, or Paused
        // with any id but 6. For example, a single Paused result with id 3 is not saved, while one
        // with id 6 is. An empty result list makes All true, so it is not saved.
        return !fileInfo.ScanResults.All(x => x.Details.UserMessageId == 1
                                          || (x.Status == ScanStatus.Paused
                                              && x.Details.UserMessageId != 6));
    }

    public void Dispose()
    {
        // Passes the same method as the constructor's Subscribe, so the equal delegate is the one
        // removed.
        _eventTarget.Unsubscribe<DeleteFileConfirmationResponse>(DeleteFileHandle);
    }
}
