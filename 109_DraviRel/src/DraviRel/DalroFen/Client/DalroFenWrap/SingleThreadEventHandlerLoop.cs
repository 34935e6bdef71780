/*
 * Receives events from the dalrofen manager service, turns each one into a client-side event
 * object and handles it on an AsyncDispatcher instead of the caller's thread. The constructor
 * hooks the service's OnEvent and OnLog callbacks. EnqueueEvent posts each incoming event to the
 * dispatcher, where OnEventInternal calls Notify; Notify picks a handler by matching the event
 * kind and runs that handler through the same dispatcher. Most handlers update the transfer
 * repository, log, and then publish to the TransferEventNotifier, and handlers for terminal
 * outcomes also ask the transfer entities to terminate. Start and Stop open and close the
 * dispatcher, guarded by a static running flag.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DraviRel.DalroFen.Client.Common;
using DraviRel.DalroFen.Client.Core.Logging;
using DraviRel.DalroFen.Client.Core.DalroFenEvents;
using DraviRel.DalroFen.Client.Entities;
using DraviRel.DalroFen.Client.Entities.Sessions;
using DraviRel.DalroFen.Client.Services;
using BrareVan.DalroFen.Core.DalroFenEvents;
using uniffi.dalrofen;
using EventKind = uniffi.dalrofen.EventKind;
using ReceivedFile = uniffi.dalrofen.ReceivedFile;
using TransferDeferredEvent = DraviRel.DalroFen.Client.Core.DalroFenEvents.TransferDeferredEvent;
using QueuedFile = uniffi.dalrofen.QueuedFile;

namespace DraviRel.DalroFen.Client.DalroFenWrap
{
    /// <summary>
    /// Keeps no per-event state of its own; whatever must persist between events lives in the
    /// repository, entities and notifier passed to the constructor.
    /// </summary>
    internal class SingleThreadEventHandlerLoop : IEventHandlerLoop
    {
        /// <summary>
        /// Static, so the flag is shared by every instance: while any instance has started, Start
        /// on another instance returns early and leaves that instance's dispatcher unstarted.
        /// </summary>
        private static volatile bool _eventHandlerIsRunning;
        /// <summary>
        /// Passed to the dispatcher's Stop so that shutting down waits at most two seconds.
        /// </summary>
        private readonly TimeSpan _stopTimeout = TimeSpan.FromSeconds(2);
        private readonly IDalroFenLogging _log;
        private readonly TransferEventNotifier _eventNotifier;

        /// <summary>
        /// Every event and every handler selected by Notify is run through this dispatcher.
        /// </summary>
        private readonly AsyncDispatcher _dispatcher = new AsyncDispatcher("DalroFenLoop");
        private readonly ITransfersEntitiesEx _transfersEntities;
        private readonly ITransferRepository _transferRepository;

        public SingleThreadEventHandlerLoop(
            IDalroFenLogging log,
            TransferEventNotifier eventNotifier,
            ITransfersEntitiesEx transfersEntities,
            ITransferRepository transferRepository,
            IDalroFenManagerService managerService)
        {
            _log = log;
            _eventNotifier = eventNotifier;
            _transfersEntities = transfersEntities;
            _transferRepository = transferRepository;
            // From here on, log lines and events from the manager service flow into this object,
            // so the service may call in as soon as the constructor returns.
            managerService.OnLog = Log;
            // Events arrive through EnqueueEvent, which only queues them and returns.
            managerService.OnEvent = EnqueueEvent;

            // Dispatcher messages are logged at Debug level, and dispatcher errors are logged at
            // Error level with the full exception text.
            _dispatcher.OnLog = e => { Log(new LogEvent(Microsoft.Extensions.Logging.LogLevel.Debug, e)); };
            _dispatcher.OnError = e =>
            {
                Log(new LogEvent(Microsoft.Extensions.Logging.LogLevel.Error,
                    e.ToString()));
            };
        }

        /// <summary>
        /// Entry point for raw library events. It posts the work and returns without awaiting, so
        /// the service's callback is not held up by handling.
        /// </summary>
        private void EnqueueEvent(uniffi.dalrofen.Event internalEvent)
        {
            // The returned task is dropped here. Any failure inside OnEventInternal is logged by
            // its own catch, not seen by the caller.
            _dispatcher.InvokeAsync(() => OnEventInternal(internalEvent));
        }

        public void Start()
        {
            // Calling Start again while running does nothing, so the dispatcher is never started
            // twice.
            if (_eventHandlerIsRunning)
            {
                return;
            }

            _dispatcher.Start();
            // The flag is set only after the dispatcher has started; if Start throws, the flag
            // stays false.
            _eventHandlerIsRunning = true;
        }

        public void Stop()
        {
            // Stop before Start, or a second Stop, returns without touching the dispatcher.
            if (!_eventHandlerIsRunning)
            {
                return;
            }

            // The flag is cleared only after the dispatcher's Stop returns.
            _dispatcher.Stop(_stopTimeout);
            _eventHandlerIsRunning = false;
        }

        /// <summary>
        /// Runs on the dispatcher for one event. A false result or a thrown exception becomes an
        /// error log line, so one bad event never breaks the loop.
        /// </summary>
        private async Task OnEventInternal(uniffi.dalrofen.Event message)
        {
            // The readable type name is computed before the try so that both error paths can name
            // the event.
            var eventType = message.GetType().GetReadableName();
            try
            {
                // A false result means the handler found nothing to act on, for example a queued
                // transfer with no session, and it is logged as a processing error.
                if (!await Notify(message).ConfigureAwait(false))
                {
                    _log.Error(() => $"Error processing '{eventType}'.");
                }
            }
            catch (Exception e)
            {
                // Catches exceptions that reach this await, such as a transfer id that cannot be
                // turned into a Guid.
                _log.Error(() => $"Error processing '{eventType}'", e);
            }
        }

        /// <summary>
        /// Maps a library event to one handler and returns that handler's bool result.
        /// </summary>
        private async Task<bool> Notify(uniffi.dalrofen.Event message)
        {
            // Each arm yields a lambda, so the client event objects, including the Guid parses and
            // file arrays, are built only when the dispatcher invokes it. Terminal outcomes become
            // TransferFinishedEvent with Reason set from TransferFinishedEventReason and per-case
            // extras in AdditionalEventData. A RuntimeError logs its status, and any unmatched
            // kind is logged as an error with status 99999.
            Func<Task<bool>> function = message.kind switch
            {
                EventKind.RequestQueued requestQueued => () => NotifyTransferQueued(
                    new TransferQueuedEvent(
                        new Guid(requestQueued.transferId),
                        requestQueued.peer,
                        requestQueued.files.Select(x => new TransferDetailedFile(x.id, x.path, (long)x.size))
                            .ToArray(),
                        message.timestamp)),

                EventKind.RequestReceived requestReceived => () => NotifyTransferRequested(
                    new TransferRequestedEvent(
                        new Guid(requestReceived.transferId),
                        requestReceived.peer,
                        requestReceived.files.Select(x => new TransferDetailedFile(x.id, x.path, (long)x.size))
                            .ToArray(),
                        message.timestamp)),

                EventKind.FileStarted fileStarted => () => NotifyTransferStarted(
                    new TransferStartedEvent(new Guid(fileStarted.transferId), fileStarted.fileId,
                        (long)fileStarted.transferred)),

                EventKind.FileProgress fileProgress => () => NotifySessionFileProgress(
                    new TransferProgressEvent
                    {
                        TransferId = new Guid(fileProgress.transferId),
                        FileId = fileProgress.fileId,
                        Transferred = (long)fileProgress.transferred,
                    }),

                EventKind.FileDownloaded fileDownloaded => () => NotifyFileDownloaded(new TransferFinishedEvent
                {
                    Reason = TransferFinishedEventReason.FileDownloaded.ToString(),
                    TransferId = new Guid(fileDownloaded.transferId),
                    Timestamp = message.timestamp,
                    AdditionalEventData = new DalroFenEventAdditionalData
                    {
                        FileId = fileDownloaded.fileId,
                        Path = fileDownloaded.finalPath
                    }
                }),

                EventKind.FileUploaded fileUploaded => () => NotifyFileUploaded(new TransferFinishedEvent
                {
                    Reason = TransferFinishedEventReason.FileUploaded.ToString(),
                    TransferId = new Guid(fileUploaded.transferId),
                    Timestamp = message.timestamp,
                    AdditionalEventData = new DalroFenEventAdditionalData
                    {
                        FileId = fileUploaded.fileId
                    }
                }),

                EventKind.FileFailed fileFailed => () => NotifyFileFailed(new TransferFinishedEvent
                {
                    Reason = TransferFinishedEventReason.FileFailed.ToString(),
                    TransferId = new Guid(fileFailed.transferId),
                    Timestamp = message.timestamp,
                    AdditionalEventData = new DalroFenEventAdditionalData
                    {
                        FileId = fileFailed.fileId,
                        Status = (int)fileFailed.status.status
                    }
                }),

                EventKind.FileRejected fileRejected => () => NotifyFileRejected(new TransferFinishedEvent
                {
                    Reason = TransferFinishedEventReason.FileRejected.ToString(),
                    TransferId = new Guid(fileRejected.transferId),
                    Timestamp = message.timestamp,
                    AdditionalEventData = new DalroFenEventAdditionalData
                    {
                        FileId = fileRejected.fileId,
                        ByPeer = fileRejected.byPeer
                    }
                }),

                EventKind.TransferFailed transferFailed => () => NotifyTransferFailed(new TransferFinishedEvent()
                {
                    Reason = TransferFinishedEventReason.TransferFailed.ToString(),
                    TransferId = new Guid(transferFailed.transferId),
                    Timestamp = message.timestamp,
                    AdditionalEventData = new DalroFenEventAdditionalData()
                    {
                        Status = (int)transferFailed.status.status
                    }
                }),

                EventKind.TransferFinalized transferFinalized => () => NotifyTransferFinalized(
                    new TransferFinishedEvent()
                    {
                        Reason = TransferFinishedEventReason.TransferFinalized.ToString(),
                        TransferId = new Guid(transferFinalized.transferId),
                        Timestamp = message.timestamp,
                        AdditionalEventData = new DalroFenEventAdditionalData()
                        {
                            ByPeer = transferFinalized.byPeer
                        }
                    }),

                EventKind.FilePaused filePaused => () => NotifyTransferPaused(
                    new TransferPausedEvent(new Guid(filePaused.transferId), filePaused.fileId)),

                EventKind.FileThrottled fileThrottled => () => NotifyTransferThrottled(
                    new TransferThrottledEvent(new Guid(fileThrottled.transferId), fileThrottled.fileId,
                        (long)fileThrottled.transferred)),

                EventKind.FilePending filePending => () => NotifyFilePending(
                    new FilePendingEvent(new Guid(filePending.transferId), filePending.fileId)
                ),

                EventKind.TransferDeferred transferDeferred => () => NotifyTransferDeferred(
                    new TransferDeferredEvent(new Guid(transferDeferred.transferId), transferDeferred.peer,
                        (int)transferDeferred.status.status)),

                EventKind.FinalizeChecksumStarted finalizeChecksumStarted => () => NotifyFinalizeChecksumStarted(
                    new FinalizeChecksumStartedEvent(new Guid(finalizeChecksumStarted.transferId),
                        finalizeChecksumStarted.fileId, (long)finalizeChecksumStarted.size)
                ),

                EventKind.FinalizeChecksumProgress finalizeChecksumProgress => () =>
                    NotifyFinalizeChecksumProgress(
                        new FinalizeChecksumProgressEvent(new Guid(finalizeChecksumProgress.transferId),
                            finalizeChecksumProgress.fileId,
                            (long)finalizeChecksumProgress.bytesChecksummed)
                    ),

                EventKind.FinalizeChecksumFinished finalizeChecksumFinished => () => NotifyFinalizeChecksumFinished(
                    new FinalizeChecksumFinishedEvent(new Guid(finalizeChecksumFinished.transferId),
                        finalizeChecksumFinished.fileId)
                ),

                EventKind.VerifyChecksumStarted verifyChecksumStarted => () => NotifyVerifyChecksumStarted(
                    new VerifyChecksumStartedEvent(new Guid(verifyChecksumStarted.transferId),
                        verifyChecksumStarted.fileId, (long)verifyChecksumStarted.size)
                ),

                EventKind.VerifyChecksumProgress verifyChecksumProgress => () => NotifyVerifyChecksumProgress(
                    new VerifyChecksumProgressEvent(new Guid(verifyChecksumProgress.transferId),
                        verifyChecksumProgress.fileId,
                        (long)verifyChecksumProgress.bytesChecksummed)
                ),

                EventKind.VerifyChecksumFinished verifyChecksumFinished => () => NotifyVerifyChecksumFinished(
                    new VerifyChecksumFinishedEvent(new Guid(verifyChecksumFinished.transferId),
                        verifyChecksumFinished.fileId)
                ),

                EventKind.RuntimeError runtimeError => () =>
                    LogError(new ErrorEvent((int)runtimeError.status)),

                _ => () => LogError(new ErrorEvent(99999))
            };

            // The selected handler runs through the dispatcher, and its bool result is what
            // OnEventInternal checks.
            return await _dispatcher.InvokeAsync<bool>(function);
        }

        /// <summary>
        /// Terminal per-file outcome for a download. The repository is updated first, then
        /// subscribers are told, then the entities are asked to end the transfer.
        /// </summary>
        private async Task<bool> NotifyFileDownloaded(TransferFinishedEvent e)
        {
            _transferRepository.OnFileDownloaded(e);
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                () =>
                    $"FileDownloadedEvent handling , transfer '{e.TransferId}'.");
            await _eventNotifier.Notify(e);
            // Uses the FileId and Reason set in Notify's FileDownloaded arm; the finalPath in the
            // event is not used here.
            await _transfersEntities.TryTerminateAsync(e.TransferId, e.AdditionalEventData.FileId, e.Reason);
            return true;
        }

        /// <summary>
        /// Like the other checksum handlers, it updates the repository with the specific event but
        /// publishes only a TransferProgressEvent with TransferId and FileId set.
        /// </summary>
        private async Task<bool> NotifyVerifyChecksumFinished(VerifyChecksumFinishedEvent e)
        {
            _transferRepository.OnVerifyChecksumFinished(e);
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                () =>
                    $"{nameof(VerifyChecksumFinishedEvent)} handling , transfer '{e.TransferId}' ");
            // Transferred is left at its default, so subscribers receive a prompt to refresh this
            // file, not a new byte count.
            await _eventNotifier.Notify(new TransferProgressEvent
            {
                TransferId = e.TransferId,
                FileId = e.FileId
            });
            return true;
        }

        /// <summary>
        /// Byte counts from bytesChecksummed go only to the repository; subscribers get an id-only
        /// progress event.
        /// </summary>
        private async Task<bool> NotifyVerifyChecksumProgress(VerifyChecksumProgressEvent e)
        {
            _transferRepository.OnVerifyChecksumProgress(e);
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                () =>
                    $"{nameof(VerifyChecksumProgressEvent)} handling , transfer '{e.TransferId}'");
            await _eventNotifier.Notify(new TransferProgressEvent
            {
                TransferId = e.TransferId,
                FileId = e.FileId
            });
            return true;
        }

        /// <summary>
        /// The checksum size carried by the event goes only to the repository; subscribers get an
        /// id-only progress event.
        /// </summary>
        private async Task<bool> NotifyVerifyChecksumStarted(VerifyChecksumStartedEvent e)
        {
            _transferRepository.OnVerifyChecksumStarted(e);
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                () =>
                    $"{nameof(VerifyChecksumStartedEvent)} handling , transfer '{e.TransferId}'");
            await _eventNotifier.Notify(new TransferProgressEvent
            {
                TransferId = e.TransferId,
                FileId = e.FileId
            });
            return true;
        }

        /// <summary>
        /// Same pattern as the verify handlers: record in the repository, log, then publish an
        /// id-only progress event.
        /// </summary>
        private async Task<bool> NotifyFinalizeChecksumFinished(FinalizeChecksumFinishedEvent e)
        {
            _transferRepository.OnFinalizeChecksumFinished(e);
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                () =>
                    $"{nameof(FinalizeChecksumFinishedEvent)} handling , transfer '{e.TransferId}'");
            await _eventNotifier.Notify(new TransferProgressEvent
            {
                TransferId = e.TransferId,
                FileId = e.FileId
            });
            return true;
        }

        /// <summary>
        /// Records finalize-checksum progress in the repository and publishes an id-only progress
        /// event.
        /// </summary>
        private async Task<bool> NotifyFinalizeChecksumProgress(FinalizeChecksumProgressEvent e)
        {
            _transferRepository.OnFinalizeChecksumProgress(e);
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                () =>
                    $"{nameof(FinalizeChecksumProgressEvent)} handling transfer '{e.TransferId}'.");

            await _eventNotifier.Notify(new TransferProgressEvent
            {
                TransferId = e.TransferId,
                FileId = e.FileId
            });
            return true;
        }

        /// <summary>
        /// Unlike its siblings, this handler logs before it updates the repository; the published
        /// event is the same id-only progress event.
        /// </summary>
        private async Task<bool> NotifyFinalizeChecksumStarted(FinalizeChecksumStartedEvent e)
        {
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                () =>
                    $"{nameof(FinalizeChecksumStartedEvent)} handling transfer '{e.TransferId}'.");
            _transferRepository.OnFinalizeChecksumStarted(e);
            await _eventNotifier.Notify(new TransferProgressEvent
            {
                TransferId = e.TransferId,
                FileId = e.FileId
            });
            return true;
        }

        /// <summary>
        /// Whole-transfer failure: record it, publish it, then ask the entities to end the
        /// transfer.
        /// </summary>
        private async Task<bool> NotifyTransferFailed(TransferFinishedEvent e)
        {
            _transferRepository.OnTransferFailed(e);
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                () =>
                    $"TransferFailedEvent handling transfer '{e.TransferId}'.");
            await _eventNotifier.Notify(e);
            // The TransferFailed arm sets no FileId, so TryTerminateAsync receives the property's
            // default value here.
            await _transfersEntities.TryTerminateAsync(e.TransferId, e.AdditionalEventData.FileId, e.Reason);
            return true;
        }

        /// <summary>
        /// Whole-transfer end. The repository gets OnFinished, and the log line includes whether
        /// the peer ended it.
        /// </summary>
        private async Task<bool> NotifyTransferFinalized(TransferFinishedEvent e)
        {
            _transferRepository.OnFinished(e);
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                () =>
                    $"TransferFinalizedEvent handling transfer '{e.TransferId} by peer : {e.AdditionalEventData.ByPeer}'.");
            await _eventNotifier.Notify(e);
            // As with a failure, no FileId was set in Notify, so TryTerminateAsync receives the
            // default value.
            await _transfersEntities.TryTerminateAsync(e.TransferId, e.AdditionalEventData.FileId, e.Reason);
            return true;
        }

        /// <summary>
        /// The repository records the pending state, but subscribers see it as a pause.
        /// </summary>
        private async Task<bool> NotifyFilePending(FilePendingEvent e)
        {
            _transferRepository.OnFilePending(e);
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                () =>
                    $"{nameof(FilePendingEvent)} handling transfer '{e.TransferId}'.");
            // A new TransferPausedEvent is built from the same transfer and file ids, so listeners
            // need no separate pending case.
            await _eventNotifier.Notify(new TransferPausedEvent(e.TransferId, e.FileId));
            return true;
        }

        /// <summary>
        /// Rejection of one file, by either side as given by ByPeer. It is recorded, published,
        /// then followed by a termination attempt for that file.
        /// </summary>
        private async Task<bool> NotifyFileRejected(TransferFinishedEvent e)
        {
            _transferRepository.OnFileRejected(e);
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                () =>
                    $"FileRejectedEvent handling transfer '{e.TransferId}'.");
            await _eventNotifier.Notify(e);
            await _transfersEntities.TryTerminateAsync(e.TransferId, e.AdditionalEventData.FileId, e.Reason);
            return true;
        }

        /// <summary>
        /// File failure with the library status stored in AdditionalEventData.Status. It is
        /// recorded, published, then followed by a termination attempt.
        /// </summary>
        private async Task<bool> NotifyFileFailed(TransferFinishedEvent e)
        {
            _transferRepository.OnFileFailed(e);
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                () =>
                    $"FileFailedEvent handling transfer '{e.TransferId}'.");
            await _eventNotifier.Notify(e);
            await _transfersEntities.TryTerminateAsync(e.TransferId, e.AdditionalEventData.FileId, e.Reason);
            return true;
        }

        /// <summary>
        /// Unlike a download, a finished upload is recorded and published but does not call
        /// TryTerminateAsync.
        /// </summary>
        private async Task<bool> NotifyFileUploaded(TransferFinishedEvent e)
        {
            _transferRepository.OnFileUploaded(e);
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                () =>
                    $"FileUploadedEvent handling '{e.TransferId}'");
            await _eventNotifier.Notify(e);
            return true;
        }

        /// <summary>
        /// The repository is updated before the session lookup, so it records the queued transfer
        /// even when no session exists.
        /// </summary>
        private async Task<bool> NotifyTransferQueued(TransferQueuedEvent e)
        {
            _transferRepository.OnQueued(e);
            // Subscribers are told only when the entities already hold a session for this transfer
            // id.
            var session = _transfersEntities.GetSession(e.TransferId);
            if (session == null)
            {
                _log.Error(() => $"{nameof(TransferQueuedEvent)} handling failed, transfer '{e.TransferId}' was not found.");
                // Returning false causes OnEventInternal to log a second, generic error for the
                // same event.
                return false;
            }

            await _eventNotifier.Notify(e);
            return true;
        }

        /// <summary>
        /// Incoming request from a peer. The repository is updated and the event is logged at Debug
        /// level before the session check.
        /// </summary>
        private async Task<bool> NotifyTransferRequested(TransferRequestedEvent e)
        {
            _transferRepository.OnRequested(e);
            var session = _transfersEntities.GetSession(e.TransferId);
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Debug,
                () => $"OnPeerRequestSession: {e}.");
            if (session == null)
            {
                // No handler-specific error is logged here; the only trace is the generic message
                // from OnEventInternal.
                return false;
            }

            await _eventNotifier.Notify(e);
            return true;
        }

        /// <summary>
        /// Publishes the start event itself, with the bytes already transferred taken from the
        /// library event.
        /// </summary>
        private async Task<bool> NotifyTransferStarted(TransferStartedEvent e)
        {
            _transferRepository.OnStarted(e);
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                () =>
                    $"{nameof(TransferStartedEvent)} handling transfer '{e.TransferId}'. File {e.FileId}");

            await _eventNotifier.Notify(e);
            return true;
        }

        /// <summary>
        /// Progress is logged at Information level for every update, including the transferred byte
        /// count.
        /// </summary>
        private async Task<bool> NotifySessionFileProgress(TransferProgressEvent e)
        {
            _transferRepository.OnProgress(e);
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                () =>
                    $"{nameof(TransferProgressEvent)} handling transfer '{e.TransferId}' file '{e.FileId}' Transferred : {e.Transferred}");

            await _eventNotifier.Notify(e);
            return true;
        }

        /// <summary>
        /// Published as received, unlike a pending file, which is turned into this same event type.
        /// </summary>
        private async Task<bool> NotifyTransferPaused(TransferPausedEvent e)
        {
            _transferRepository.OnPaused(e);
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                () =>
                    $"{nameof(TransferPausedEvent)} handling transfer '{e.TransferId}'.");

            await _eventNotifier.Notify(e);
            return true;
        }

        /// <summary>
        /// The throttled byte count goes only to the repository; subscribers get an id-only
        /// progress event.
        /// </summary>
        private async Task<bool> NotifyTransferThrottled(TransferThrottledEvent e)
        {
            _transferRepository.OnThrottled(e);
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                () =>
                    $"{nameof(TransferThrottledEvent)} handling transfer '{e.TransferId}'.");

            await _eventNotifier.Notify(new TransferProgressEvent
            {
                TransferId = e.TransferId,
                FileId = e.FileId
            });
            return true;
        }
        
        /// <summary>
        /// Only logs. The repository and subscribers are not told, and the peer and status built in
        /// Notify are not used.
        /// </summary>
        private async Task<bool> NotifyTransferDeferred(TransferDeferredEvent e)
        {
            _log.Log(Microsoft.Extensions.Logging.LogLevel.Information,
                () =>
                    $"{nameof(TransferDeferredEvent)} handling transfer '{e.TransferId}'.");
            return true;
        }

        /// <summary>
        /// Handles both RuntimeError and unmatched kinds. It returns true, so OnEventInternal adds
        /// no second error line.
        /// </summary>
        private Task<bool> LogError(ErrorEvent e)
        {
            _log.Error(() =>
                $"Libdrop runtime error: {e.Status}. The history of transfers most probably gone.");

            return Task.FromResult(true);
        }

        /// <summary>
        /// Target of both the service's OnLog and the dispatcher's log hooks. The level comes from
        /// the event itself.
        /// </summary>
        private void Log(LogEvent e)
        {
            // The creation timestamp is printed with four fractional-second digits, so the time
            // the line was made is visible separately from the time it was logged.
            _log.Log(e.Level,
                () =>
                    $"(log created at: {e.CreatedAt:yyyy-MM-dd HH:mm:ss.ffff}) {e.MessageMangled.ToUtf16()}");
        }
    }
}
