/*
 * Receives events from the manager service's callback, queues them on one AsyncDispatcher and
 * turns each into a domain event. The constructor points the service's OnEvent at EnqueueEvent and
 * the service's OnLog at the private Log method. It also points the dispatcher's own log and error
 * hooks at Log. Each queued event goes through OnEventInternal to Notify, which picks a handler by
 * event kind. Most handlers record the change in the transfer repository, log it, pass an event to
 * the TransferEventNotifier and return whether handling succeeded. Start and Stop guard the
 * dispatcher with a running flag that is static, so every instance shares it.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.MelranexDrop.Common;
using BrareVan.MelranexDrop.Core;
using BrareVan.MelranexDrop.Core.Logging;
using BrareVan.MelranexDrop.Core.MelranexDropEvents;
using BrareVan.MelranexDrop.Entities;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.MelranexDrop.Services;
using uniffi.dalrofen;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;

namespace BrareVan.MelranexDrop.MelranexDropWrap
{
    /// <summary>
    /// Handles norddrop events asynchronously in queue.
    /// </summary>
    internal class SingleThreadEventHandlerLoop : IEventHandlerLoop
    {
        /// <summary>
        /// Static, so one flag covers every instance: once any instance has started, Start on
        /// another instance returns without starting its own dispatcher. volatile makes writes from
        /// one thread visible to reads on others.
        /// </summary>
        private volatile static bool _eventHandlerIsRunning;

        private readonly IMelranexDropLogging _log;

        /// <summary>
        /// Receives the domain events built by the handlers; each handler awaits its Notify call
        /// before returning.
        /// </summary>
        private readonly TransferEventNotifier _eventNotifier;

        /// <summary>
        /// Consulted only by the queued and requested handlers; a missing session there makes the
        /// handler return false.
        /// </summary>
        private readonly ITransfersEntitiesEx _transfersEntities;

        /// <summary>
        /// Updated by every handler except the deferred and error-logging ones, and in each of
        /// those handlers before listeners are notified.
        /// </summary>
        private readonly ITransferRepository _transferRepository;


        /// <summary>
        /// Two-second limit handed to the dispatcher's Stop call.
        /// </summary>
        private readonly TimeSpan _stopTimeout = TimeSpan.FromSeconds(2);

        /// <summary>
        /// The same dispatcher takes incoming events from EnqueueEvent and, from Notify, the
        /// per-kind handlers built for them.
        /// </summary>
        private readonly AsyncDispatcher _dispatcher = new("MelranexDropLoop");

        public SingleThreadEventHandlerLoop(
            IMelranexDropLogging log,
            TransferEventNotifier eventNotifier,
            ITransfersEntitiesEx transfersEntities,
            ITransferRepository transferRepository,
            IMelranexDropManagerService managerService)
        {
            _log = log;
            _eventNotifier = eventNotifier;
            _transfersEntities = transfersEntities;
            _transferRepository = transferRepository;
            // From here the service's log lines reach Log and its events are handed to the
            // dispatcher queue.
            managerService.OnLog = Log;
            managerService.OnEvent = EnqueueEvent;

            // Dispatcher diagnostics go through the same Log method as Debug entries, and its
            // errors as Error entries carrying the full exception text from ToString.
            _dispatcher.OnLog = e => Log(new LogEvent(LogLevel.Debug, e));
            _dispatcher.OnError = e => Log(new LogEvent(LogLevel.Error, e.ToString()));
        }

        /// <summary>
        /// The caller does not wait: the task from InvokeAsync is discarded, so the caller gets no
        /// result and errors are left to OnEventInternal's logging.
        /// </summary>
        private void EnqueueEvent(Event internalEvent)
            => _dispatcher.InvokeAsync(() => OnEventInternal(internalEvent));

        public void Start()
        {
            // A repeated call, or a call on a second instance while any instance is running, does
            // nothing.
            if (_eventHandlerIsRunning)
            {
                return;
            }

            // The flag is set only after the dispatcher starts, so if Start throws the loop stays
            // marked as stopped.
            _dispatcher.Start();

            _eventHandlerIsRunning = true;
        }

        public void Stop()
        {
            if (!_eventHandlerIsRunning)
            {
                return;
            }

            // If Stop throws, the flag stays true and later Stop calls will try again.
            _dispatcher.Stop(_stopTimeout);

            _eventHandlerIsRunning = false;
        }

        private async Task OnEventInternal(Event message)
        {
            // Computed up front so both error paths can name the event type that failed.
            string eventType = message.GetType().GetReadableName();

            try
            {
                // The handlers shown return false only when a queued or requested transfer has no
                // session. That case is logged here as a generic error, after any message from the
                // handler itself.
                if (!await Notify(message).ConfigureAwait(false))
                {
                    _log.Error(() => $"Error processing '{eventType}'.");
                }
            }
            catch (Exception ex)
            {
                // Exceptions that reach the await above are logged with the exception, not left in
                // the task that EnqueueEvent discards.
                _log.Error(() => $"Error processing '{eventType}'", ex);
            }
        }

        private async Task<bool> Notify(Event message)
        {
            // Each arm only builds a lambda; the domain event, including the Guid constructed from
            // transferId, is created when the handler runs. For RequestQueued the base directory
            // comes from the first file only, converted to forward slashes with the long-path
            // prefix removed. With no files or a null baseDir it becomes String.Empty. Only
            // queued, requested and finished events carry message.timestamp. Kinds without an arm
            // of their own fall to the default arm and are logged through LogError with a fixed
            // code.
            Func<Task<bool>> handler = message.kind switch
            {
                EventKind.RequestQueued e => () => NotifyTransferQueued(new TransferQueuedEvent(
                    new Guid(e.transferId),
                    e.peer,
                    e.files.FirstOrDefault()?.baseDir?.PathToSlashes()?.RemoveLongPathPrefix() ?? String.Empty,
                    e.files.Select(x => new TransferDetailedFile(x.id, x.path, (long)x.size)).ToArray(),
                    message.timestamp)),
                EventKind.RequestReceived e => () => NotifyTransferRequested(
                    new TransferRequestedEvent(new Guid(e.transferId), e.peer, e.files.Select(x => new TransferDetailedFile(x.id, x.path, (long)x.size)).ToArray(), message.timestamp)),
                EventKind.FileStarted e => () => NotifyTransferStarted(new TransferStartedEvent(new Guid(e.transferId), e.fileId, (long)e.transferred)),
                EventKind.FileProgress e => () => NotifySessionFileProgress(new TransferProgressEvent
                {
                    TransferId = new Guid(e.transferId),
                    FileId = e.fileId,
                    Transferred = (long)e.transferred,
                }),
                EventKind.FileDownloaded e => () => NotifyFileDownloaded(new TransferFinishedEvent
                {
                    Reason = TransferFinishedEventReason.FileDownloaded,
                    TransferId = new Guid(e.transferId),
                    Timestamp = message.timestamp,
                    AdditionalEventData = new MelranexDropEventAdditionalData
                    {
                        FileId = e.fileId,
                        Path = e.finalPath,
                    },
                }),
                EventKind.FileUploaded e => () => NotifyFileUploaded(new TransferFinishedEvent
                {
                    Reason = TransferFinishedEventReason.FileUploaded,
                    TransferId = new Guid(e.transferId),
                    Timestamp = message.timestamp,
                    AdditionalEventData = new MelranexDropEventAdditionalData
                    {
                        FileId = e.fileId,
                    },
                }),
                EventKind.FileFailed e => () => NotifyFileFailed(new TransferFinishedEvent
                {
                    Reason = TransferFinishedEventReason.FileFailed,
                    TransferId = new Guid(e.transferId),
                    Timestamp = message.timestamp,
                    AdditionalEventData = new MelranexDropEventAdditionalData
                    {
                        FileId = e.fileId,
                        Status = (int)e.status.status,
                    },
                }),
                EventKind.FileRejected e => () => NotifyFileRejected(new TransferFinishedEvent
                {
                    Reason = TransferFinishedEventReason.FileRejected,
                    TransferId = new Guid(e.transferId),
                    Timestamp = message.timestamp,
                    AdditionalEventData = new MelranexDropEventAdditionalData
                    {
                        FileId = e.fileId,
                        ByPeer = e.byPeer,
                    },
                }),
                EventKind.TransferFailed e => () => NotifyTransferFailed(new TransferFinishedEvent
                {
                    Reason = TransferFinishedEventReason.TransferFailed,
                    TransferId = new Guid(e.transferId),
                    Timestamp = message.timestamp,
                    AdditionalEventData = new MelranexDropEventAdditionalData
                    {
                        Status = (int)e.status.status,
                    },
                }),
                EventKind.TransferFinalized e => () => NotifyTransferFinalized(new TransferFinishedEvent
                {
                    Reason = TransferFinishedEventReason.TransferFinalized,
                    TransferId = new Guid(e.transferId),
                    Timestamp = message.timestamp,
                    AdditionalEventData = new MelranexDropEventAdditionalData
                    {
                        ByPeer = e.byPeer,
                    },
                }),
                EventKind.FilePaused e => () => NotifyTransferPaused(new TransferPausedEvent(new Guid(e.transferId), e.fileId)),
                EventKind.FileThrottled e => () => NotifyTransferThrottled(new TransferThrottledEvent(new Guid(e.transferId), e.fileId, (long)e.transferred)),
                EventKind.FilePending e => () => NotifyFilePending(new FilePendingEvent(new Guid(e.transferId), e.fileId, e.baseDir.PathToSlashes().RemoveLongPathPrefix())),
                EventKind.TransferDeferred e => () => NotifyTransferDeferred(new TransferDeferredEvent(new Guid(e.transferId), e.peer, (int)e.status.status)),
                EventKind.FinalizeChecksumStarted e => () => NotifyFinalizeChecksumStarted(new FinalizeChecksumStartedEvent(new Guid(e.transferId), e.fileId, (long)e.size)),
                EventKind.FinalizeChecksumProgress e => () => NotifyFinalizeChecksumProgress(new FinalizeChecksumProgressEvent(new Guid(e.transferId), e.fileId, (long)e.bytesChecksummed)),
                EventKind.FinalizeChecksumFinished e => () => NotifyFinalizeChecksumFinished(new FinalizeChecksumFinishedEvent(new Guid(e.transferId), e.fileId)),
                EventKind.VerifyChecksumStarted e => () => NotifyVerifyChecksumStarted(new VerifyChecksumStartedEvent(new Guid(e.transferId), e.fileId, (long)e.size)),
                EventKind.VerifyChecksumProgress e => () => NotifyVerifyChecksumProgress(new VerifyChecksumProgressEvent(new Guid(e.transferId), e.fileId, (long)e.bytesChecksummed)),
                EventKind.VerifyChecksumFinished e => () => NotifyVerifyChecksumFinished(new VerifyChecksumFinishedEvent(new Guid(e.transferId), e.fileId)),
                EventKind.RuntimeError e => () => LogError(new ErrorEvent((int)e.status)),
                _ => () => LogError(new ErrorEvent(99999)),
            };

            // The chosen handler is submitted to the dispatcher again and its bool result is
            // awaited. Notify therefore completes only after the handler has run there.
            return await _dispatcher.InvokeAsync<bool>(handler);
        }

        /// <summary>
        /// A download completion carries the file's final path in AdditionalEventData; the
        /// repository is updated first, then the same finished event is forwarded unchanged.
        /// </summary>
        private async Task<bool> NotifyFileDownloaded(TransferFinishedEvent e)
        {
            _transferRepository.OnFileDownloaded(e);

            _log.Log(LogLevel.Information, () => $"FileDownloadedEvent handling , transfer '{e.TransferId}'.");

            await _eventNotifier.Notify(e);

            return true;
        }

        /// <summary>
        /// The checksum handlers forward a TransferProgressEvent with only TransferId and FileId
        /// set, leaving Transferred at its default. Listeners therefore get a signal for the file,
        /// not a byte count.
        /// </summary>
        private async Task<bool> NotifyVerifyChecksumFinished(VerifyChecksumFinishedEvent e)
        {
            _transferRepository.OnVerifyChecksumFinished(e);

            _log.Log(LogLevel.Information, () => $"{nameof(VerifyChecksumFinishedEvent)} handling , transfer '{e.TransferId}' ");

            await _eventNotifier.Notify(new TransferProgressEvent
            {
                TransferId = e.TransferId,
                FileId = e.FileId,
            });

            return true;
        }

        /// <summary>
        /// bytesChecksummed reaches only the repository; the forwarded progress event has no byte
        /// count.
        /// </summary>
        private async Task<bool> NotifyVerifyChecksumProgress(VerifyChecksumProgressEvent e)
        {
            _transferRepository.OnVerifyChecksumProgress(e);

            _log.Log(LogLevel.Information, () => $"{nameof(VerifyChecksumProgressEvent)} handling , transfer '{e.TransferId}'");

            await _eventNotifier.Notify(new TransferProgressEvent
            {
                TransferId = e.TransferId,
                FileId = e.FileId,
            });

            return true;
        }

        /// <summary>
        /// The file size from the started event is recorded in the repository only.
        /// </summary>
        private async Task<bool> NotifyVerifyChecksumStarted(VerifyChecksumStartedEvent e)
        {
            _transferRepository.OnVerifyChecksumStarted(e);

            _log.Log(LogLevel.Information, () => $"{nameof(VerifyChecksumStartedEvent)} handling , transfer '{e.TransferId}'");

            await _eventNotifier.Notify(new TransferProgressEvent
            {
                TransferId = e.TransferId,
                FileId = e.FileId,
            });

            return true;
        }

        /// <summary>
        /// Repository update, then an id-only progress event, as in the other checksum handlers.
        /// </summary>
        private async Task<bool> NotifyFinalizeChecksumFinished(FinalizeChecksumFinishedEvent e)
        {
            _transferRepository.OnFinalizeChecksumFinished(e);

            _log.Log(LogLevel.Information, () => $"{nameof(FinalizeChecksumFinishedEvent)} handling , transfer '{e.TransferId}'");

            await _eventNotifier.Notify(new TransferProgressEvent
            {
                TransferId = e.TransferId,
                FileId = e.FileId,
            });

            return true;
        }

        /// <summary>
        /// As with verification progress, the checksummed byte count stays in the repository.
        /// </summary>
        private async Task<bool> NotifyFinalizeChecksumProgress(FinalizeChecksumProgressEvent e)
        {
            _transferRepository.OnFinalizeChecksumProgress(e);

            _log.Log(LogLevel.Information, () => $"{nameof(FinalizeChecksumProgressEvent)} handling transfer '{e.TransferId}'.");

            await _eventNotifier.Notify(new TransferProgressEvent
            {
                TransferId = e.TransferId,
                FileId = e.FileId,
            });

            return true;
        }

        /// <summary>
        /// Unlike its siblings this logs before updating the repository, though the repository
        /// still changes before listeners are notified.
        /// </summary>
        private async Task<bool> NotifyFinalizeChecksumStarted(FinalizeChecksumStartedEvent e)
        {
            _log.Log(LogLevel.Information, () => $"{nameof(FinalizeChecksumStartedEvent)} handling transfer '{e.TransferId}'.");

            _transferRepository.OnFinalizeChecksumStarted(e);

            await _eventNotifier.Notify(new TransferProgressEvent
            {
                TransferId = e.TransferId,
                FileId = e.FileId,
            });

            return true;
        }

        /// <summary>
        /// The failure code sits in AdditionalEventData.Status, cast from the event's status; the
        /// event is forwarded as is.
        /// </summary>
        private async Task<bool> NotifyTransferFailed(TransferFinishedEvent e)
        {
            _transferRepository.OnTransferFailed(e);

            _log.Log(LogLevel.Information, () => $"TransferFailedEvent handling transfer '{e.TransferId}'.");

            await _eventNotifier.Notify(e);

            return true;
        }

        /// <summary>
        /// Finalization goes to the repository's general OnFinished. The log line includes ByPeer
        /// from the event.
        /// </summary>
        private async Task<bool> NotifyTransferFinalized(TransferFinishedEvent e)
        {
            _transferRepository.OnFinished(e);

            _log.Log(LogLevel.Information,
                () => $"{nameof(TransferFinalizedEvent)} handling transfer '{e.TransferId} by peer : {e.AdditionalEventData.ByPeer}'.");

            await _eventNotifier.Notify(e);

            return true;
        }

        /// <summary>
        /// Listeners see a pending file as a TransferPausedEvent. The base directory carried by the
        /// pending event reaches only the repository.
        /// </summary>
        private async Task<bool> NotifyFilePending(FilePendingEvent e)
        {
            _transferRepository.OnFilePending(e);

            _log.Log(LogLevel.Information, () => $"{nameof(FilePendingEvent)} handling transfer '{e.TransferId}'.");

            await _eventNotifier.Notify(new TransferPausedEvent(e.TransferId, e.FileId));

            return true;
        }

        /// <summary>
        /// ByPeer in AdditionalEventData is copied from the event's byPeer; the event is forwarded
        /// unchanged.
        /// </summary>
        private async Task<bool> NotifyFileRejected(TransferFinishedEvent e)
        {
            _transferRepository.OnFileRejected(e);

            _log.Log(LogLevel.Information, () => $"FileRejectedEvent handling transfer '{e.TransferId}'.");

            await _eventNotifier.Notify(e);

            return true;
        }

        /// <summary>
        /// Per-file failure carries both FileId and the status code; forwarded unchanged after the
        /// repository update.
        /// </summary>
        private async Task<bool> NotifyFileFailed(TransferFinishedEvent e)
        {
            _transferRepository.OnFileFailed(e);

            _log.Log(LogLevel.Information, () => $"FileFailedEvent handling transfer '{e.TransferId}'.");

            await _eventNotifier.Notify(e);

            return true;
        }

        /// <summary>
        /// An upload completion carries only FileId, with no path, unlike the download case.
        /// </summary>
        private async Task<bool> NotifyFileUploaded(TransferFinishedEvent e)
        {
            _transferRepository.OnFileUploaded(e);

            _log.Log(LogLevel.Information, () => $"FileUploadedEvent handling '{e.TransferId}'");

            await _eventNotifier.Notify(e);

            return true;
        }

        /// <summary>
        /// The repository records the queued transfer before the session check, so it is updated
        /// even when this returns false. Without a session, listeners get nothing and
        /// OnEventInternal adds a second, generic error.
        /// </summary>
        private async Task<bool> NotifyTransferQueued(TransferQueuedEvent e)
        {
            _transferRepository.OnQueued(e);

            var transfer = _transfersEntities.GetSession(e.TransferId);
            if (transfer == null)
            {
                _log.Error(() => $"{nameof(TransferQueuedEvent)} handling failed, transfer '{e.TransferId}' was not found.");
                return false;
            }

            await _eventNotifier.Notify(e);

            return true;
        }

        /// <summary>
        /// Unlike the queued path, a missing session returns false with no specific message, after
        /// the repository update and the debug log have already happened.
        /// </summary>
        private async Task<bool> NotifyTransferRequested(TransferRequestedEvent e)
        {
            _transferRepository.OnRequested(e);
            var transfer = _transfersEntities.GetSession(e.TransferId);
            _log.Log(LogLevel.Debug, () => $"OnPeerRequestSession: {e}.");

            if (transfer == null)
            {
                return false;
            }

            await _eventNotifier.Notify(e);

            return true;
        }

        /// <summary>
        /// The started event, with its transferred offset, is forwarded as received.
        /// </summary>
        private async Task<bool> NotifyTransferStarted(TransferStartedEvent e)
        {
            _transferRepository.OnStarted(e);

            _log.Log(LogLevel.Information, () => $"{nameof(TransferStartedEvent)} handling transfer '{e.TransferId}'. File {e.FileId}");

            await _eventNotifier.Notify(e);

            return true;
        }

        /// <summary>
        /// This handler and file-started forward a real Transferred count; the checksum and
        /// throttled handlers send id-only progress.
        /// </summary>
        private async Task<bool> NotifySessionFileProgress(TransferProgressEvent e)
        {
            _transferRepository.OnProgress(e);

            _log.Log(LogLevel.Information, () => $"{nameof(TransferProgressEvent)} handling transfer '{e.TransferId}' file '{e.FileId}' Transferred : {e.Transferred}");

            await _eventNotifier.Notify(e);
            return true;
        }

        /// <summary>
        /// The paused event built from the event's transfer and file ids is forwarded as is.
        /// </summary>
        private async Task<bool> NotifyTransferPaused(TransferPausedEvent e)
        {
            _transferRepository.OnPaused(e);

            _log.Log(LogLevel.Information, () => $"{nameof(TransferPausedEvent)} handling transfer '{e.TransferId}'.");

            await _eventNotifier.Notify(e);

            return true;
        }

        /// <summary>
        /// The transferred count from throttling is recorded in the repository only; listeners get
        /// an id-only progress event.
        /// </summary>
        private async Task<bool> NotifyTransferThrottled(TransferThrottledEvent e)
        {
            _transferRepository.OnThrottled(e);

            _log.Log(LogLevel.Information, () => $"{nameof(TransferThrottledEvent)} handling transfer '{e.TransferId}'.");

            await _eventNotifier.Notify(new TransferProgressEvent
            {
                TransferId = e.TransferId,
                FileId = e.FileId,
            });

            return true;
        }

        /// <summary>
        /// Deferral is only logged; neither the repository nor listeners are involved. Returning a
        /// completed true task keeps OnEventInternal from reporting an error.
        /// </summary>
        private Task<bool> NotifyTransferDeferred(TransferDeferredEvent e)
        {
            _log.Log(LogLevel.Information, () => $"{nameof(TransferDeferredEvent)} handling transfer '{e.TransferId}'.");

            return Task.FromResult(true);
        }

        /// <summary>
        /// Runtime errors and unmatched kinds end here. Returning true stops OnEventInternal from
        /// adding a second, generic error.
        /// </summary>
        private Task<bool> LogError(ErrorEvent e)
        {
            _log.Error(() => $"Libdrop runtime error: {e.Status}. The history of transfers most probably gone.");
            return Task.FromResult(true);
        }

        /// <summary>
        /// The common sink for service and dispatcher logs. It writes the entry's own creation time
        /// into the message with a fixed format, separate from when the line is written, and
        /// converts MessageMangled with ToUtf16 first.
        /// </summary>
        private void Log(LogEvent e)
        {
            _log.Log(e.Level, () => $"(log created at: {e.CreatedAt:yyyy-MM-dd HH:mm:ss.ffff}) {e.MessageMangled.ToUtf16()}");
        }
    }
}
