/*
 * Handles the client's internal transfer events by keeping the stored session entities in step
 * with the transfer engine. The constructor subscribes one handler per event type on the
 * EventParserAndNotifier, and NotifyInternalEventTyped feeds events back through it. Handlers edit
 * sessions through the entities services, persist them with Flush, and call the manager service to
 * start, download, reject or cancel in the engine; some also raise OnNewDownload or
 * OnDalroFenStart. IsStarted is set only after a successful start and cleared on stop, and a start
 * while it is set does nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using DraviRel.DalroFen.Client.Common;
using DraviRel.DalroFen.Client.Core;
using DraviRel.DalroFen.Client.Core.Events.Internal;
using DraviRel.DalroFen.Client.Core.Logging;
using DraviRel.DalroFen.Client.Core.DalroFenEvents;
using DraviRel.DalroFen.Client.Entities;
using DraviRel.DalroFen.Client.Entities.Common.ClientNotifications;
using DraviRel.DalroFen.Client.Entities.Sessions;
using DraviRel.DalroFen.Client.DalroFenWrap;
using DraviRel.DalroFen.Client.Utilities;

namespace DraviRel.DalroFen.Client.Services
{
    internal class DalroFenInternalEvents : IDalroFenInternalEvents
    {
        private readonly ITransfersEntities _transfersEntities;
        private readonly IDalroFenManagerService _dalroFenManagerService;
        private readonly IDalroFenLogging _log;
        private readonly ITransfersEntitiesInternal _transfersEntitiesInternal;
        public bool IsStarted { get; private set; }

        public EventParserAndNotifier EventNotifier { get; }

        public DalroFenInternalEvents(ITransfersEntities transfersEntities, EventParserAndNotifier eventNotifier, IDalroFenLogging log, IDalroFenManagerService dalroFenManagerService, ITransfersEntitiesInternal transfersEntitiesInternal)
        {
            EventNotifier = eventNotifier;
            _transfersEntities = transfersEntities;
            _log = log;
            _dalroFenManagerService = dalroFenManagerService;
            _transfersEntitiesInternal = transfersEntitiesInternal;
            // Handlers are registered during construction, so events can be dispatched as soon as
            // the instance exists.
            SetupInternalEvents();
        }

        private void SetupInternalEvents()
        {
            EventNotifier.ListenTo<NewDownloadInternalEvent>(OnNewDownloadInternalEvent)
                .ListenTo<CancelTransferInternalEvent>(OnCancelTransferInternalEvent)
                .ListenTo<CancelFileInternalEvent>(OnCancelFileInternalEvent)
                .ListenTo<CancelAndDeleteTransferInternalEvent>(OnCancelAndDeleteTransferInternalEvent)
                .ListenTo<CancelAllPeerSessionFilesInternalEvent>(OnCancelAllPeerSessionFilesInternalEvent)
                .ListenTo<AcceptedToDownloadInternalEvent>(OnAcceptedToDownloadInternalEvent)
                .ListenTo<UpdateSessionOnRequestQueuedInternalEvent>(OnUpdateSessionOnRequestQueuedInternalEvent)
                .ListenTo<PeerRequestTransferFinishedInternalEvent>(OnPeerRequestTransferFinishedInternalEvent)
                .ListenTo<StartInternalEvent>(OnStartInternalEvent)
                .ListenTo<StopInternalEvent>(OnStopInternalEvent);
        }

        private void OnPeerRequestTransferFinishedInternalEvent(PeerRequestTransferFinishedInternalEvent e)
        {
            var transferFinishedEvent = e.TransferData;
            // Finish reports for unknown sessions are ignored.
            if (!_transfersEntities.SessionExists(transferFinishedEvent.TransferID))
            {
                return;
            }
            var session = _transfersEntities.GetSession(transferFinishedEvent.TransferID);
            // The state is read before OnSessionFinished because that call may change it. The
            // engine cancel runs only for an incoming session that moves into Canceled during this
            // call, not for one that was already Canceled.
            var oldSessionStatus = session.State;
            _transfersEntitiesInternal.OnSessionFinished(e.TransferData);
            if (session.Direction == InOut.In
                && oldSessionStatus != SessionNodeStatus.Canceled
                && session.State == SessionNodeStatus.Canceled)
            {
                _dalroFenManagerService.CancelTransfer(transferFinishedEvent.TransferID);
            }
        }

        private void OnUpdateSessionOnRequestQueuedInternalEvent(UpdateSessionOnRequestQueuedInternalEvent requestQueuedInternalEvent)
        {
            var sessionId = requestQueuedInternalEvent.SessionId;
            var transferDetailedFiles = requestQueuedInternalEvent.TransferDetailedFiles;
            // The lambda rebuilds the whole tree from the queued file list: it creates a new root,
            // recomputes sizes, rebuilds full paths from an empty prefix, and then sets every node
            // to Pending. UpdateSession returns false when the session does not exist.
            var updateResult = _transfersEntities.UpdateSession(sessionId, session =>
            {
                var resultSessionRootFile = SessionUtilities.BuildSessionRoot(transferDetailedFiles, session.Peer);
                session.Root = resultSessionRootFile;
                SessionUtilities.RefreshNodeSizes(session.Root);
                SessionUtilities.UpdateFullPathForFiles(session.Root, string.Empty);
                SessionUtilities.Visit(session, file => file.State = SessionNodeStatus.Pending);
            });

            if (!updateResult)
            {
                _log.Error(() => $"Session '{sessionId}' doesn't exist on Request Queued.");
                return;
            }

            // Listeners get the updated session before the change is flushed.
            var newSession = _transfersEntities.GetSession(sessionId);
            EventNotifier.OnNewDownload.Invoke(newSession);
            _transfersEntities.Flush();
        }

        private void OnStartInternalEvent(StartInternalEvent startInternalEvent)
        {
            // A repeat start is a no-op while already started.
            if (IsStarted)
            {
                return;
            }

            var ipAddress = startInternalEvent.IpAddress;
            var dalroFenConfig = startInternalEvent.DalroFenConfig;
            // Any exception from validation, the empty-IP check or the engine start is only
            // logged, and IsStarted stays false.
            try
            {
                dalroFenConfig.Validate();
                if (string.IsNullOrEmpty(ipAddress))
                {
                    throw new ArgumentException(@"DalroFen.Start with empty IP address.", nameof(startInternalEvent.IpAddress));
                }

                _log.Log(DalrofenLogLevel.LogInfo, () => "DalroFen.Start(" + ipAddress + ").");

                var isStarted = _dalroFenManagerService.Start(ipAddress, dalroFenConfig);

                if (!isStarted)
                {
                    _log.Log(DalrofenLogLevel.LogError, () => "DalroFen.Start(" + ipAddress + ") failed.");
                    return;
                }
                // Only after a successful engine start are leftover Pending or InProgress sessions
                // canceled, then IsStarted set and OnDalroFenStart raised.
                var allSessions = _transfersEntities.GetAllSessions();
                OnStartCancelSessionsInProgress(allSessions);

                IsStarted = true;
                EventNotifier.OnDalroFenStart.Invoke();
            }
            catch (Exception ex)
            {
                _log.Log(DalrofenLogLevel.LogError, () => "Error starting DalroFen. Message: " + ex.Message + ".");
            }
        }
        
        
        /// <summary>
        /// When DalroFen starts, any running or queued transfers are cancelled
        /// </summary>
        /// <param name="sessions">Sessions</param>
        private void OnStartCancelSessionsInProgress(Session[] sessions)
        {
            // Unlike CancelSessionsInProgress, this selects Pending sessions as well as InProgress
            // ones.
            foreach (var session in sessions.Where(x => IsCancelable(x.State)))
            {
                CancelSession(session);
            }

            _transfersEntities.Flush();
        }


        private void OnStopInternalEvent(StopInternalEvent stopInternalEvent)
        {
            // IsStarted is cleared before stopping and regardless of what Stop returns, so a later
            // start event is processed.
            IsStarted = false;
            var isStopped = _dalroFenManagerService.Stop();
            _transfersEntities.Stop();

            _log.Log(DalrofenLogLevel.LogInfo, () => $"Stop() -> {isStopped}.");
        }


        private void OnAcceptedToDownloadInternalEvent(AcceptedToDownloadInternalEvent e)
        {

            _log.Log(DalrofenLogLevel.LogInfo
                , () => $"AcceptedToDownload ('{e.SessionId}', {e.FileIDs}) -> '{e.DownloadsFolder}'.");

            var session = _transfersEntities.GetSession(e.SessionId);
            var fileNamesHash = new HashSet<string>(e.FileIDs);
            // Ids missing from e.FileIDs are collected before AcceptDownload runs. Example: with
            // files A, B and C and only A and C accepted, B is deleted and downloads are requested
            // for A and then C.
            var notAcceptedSessionRootFilenames = session
                .GetFiles()
                .Select(sessionFile => sessionFile.Id)
                .ToArray()
                .Where(sessionFileName => !fileNamesHash.Contains(sessionFileName))
                .ToArray();
            _transfersEntitiesInternal.AcceptDownload(e.SessionId, e.FileIDs, e.DownloadsFolder);

            // handle all root files that were not accepted by user
            foreach (var sessionFileName in notAcceptedSessionRootFilenames)
            {
                // The delete result callback is discarded.
                _transfersEntities.DeleteSessionFile(e.SessionId, sessionFileName, (_, __) => { });
            }

            // Status is recomputed after the deletes, so it reflects only the remaining files.
            SessionUtilities.RefreshSessionStatus(session);

            // Entities are flushed before any engine download is requested.
            _transfersEntities.Flush();

            foreach (var fileId in e.FileIDs)
            { 
                _dalroFenManagerService.Download(e.SessionId, fileId, e.DownloadsFolder); 
            }

            _log.Log(DalrofenLogLevel.LogDebug, () => $"FINISHED call to library AcceptedToDownload ('{e.SessionId}', {e.FileIDs}) -> '{e.DownloadsFolder}'.");
        }

        private void OnCancelAllPeerSessionFilesInternalEvent(CancelAllPeerSessionFilesInternalEvent cancelAllPeerSessionEvent)
        {
            var direction = cancelAllPeerSessionEvent.Direction;
            var peer = cancelAllPeerSessionEvent.Peer;

            // In selects the peer's download sessions; any other direction selects its sent
            // sessions.
            var sessions = direction == InOut.In ? _transfersEntities.GetDownloadsSessions(peer) : _transfersEntities.GetSentSessions(peer);

            // Only sessions whose own state is InProgress are canceled here, not Pending ones.
            CancelSessionsInProgress(sessions);
        }

        /// <summary>
        /// Marks every Pending or InProgress node as Canceled with Downloaded reset to 0. Only leaf files are
        /// rejected in the engine, since folders have no transfer of their own.
        /// </summary>
        private void CancelSession(Session session)
        {
            _log.Log(DalrofenLogLevel.LogInfo, () => $"Session: {session.SessionId} cancelled.");

            // Each node is checked on its own, so Completed or already Canceled nodes keep their
            // state and Downloaded count. A failed reject is logged and the walk continues.
            SessionUtilities.Visit(session, (file) =>
            {
                if (!IsCancelable(file.State))
                {
                    return;
                }

                file.Downloaded = 0;
                file.State = SessionNodeStatus.Canceled;

                if (!file.IsLeaf())
                {
                    return;
                }

                var returnCode = _dalroFenManagerService.RejectFile(session.SessionId, file.Id);
                if (returnCode != ReturnCode.OK)
                {
                    _log.Error(() => $"Session: {session.SessionId} File: {file.Id} cannot be canceled.");
                }
            });

            // The session state is recomputed from the node states after the walk.
            SessionUtilities.RefreshSessionStatus(session);
        }


        private void CancelSessionsInProgress(Session[] sessions)
        {
            foreach (var session in sessions.Where(x => x.State == SessionNodeStatus.InProgress))
            {
                CancelSession(session);
            }

            _transfersEntities.Flush();
        }

        private void OnCancelAndDeleteTransferInternalEvent(CancelAndDeleteTransferInternalEvent obj)
        {
            var sessionId = obj.SessionId;
            _log.Log(DalrofenLogLevel.LogTrace, () => $"CancelAndDeleteTransfer ('{sessionId}').");
            // The engine result is only logged; the session is deleted from the entities whatever
            // it returns.
            var result = _dalroFenManagerService.CancelTransfer(sessionId);
            _transfersEntities.DeleteSession(sessionId);

            _log.Log(DalrofenLogLevel.LogInfo, () => $"FINISHED CancelAndDeleteTransfer ({sessionId}) -> {result}.");
        }

        private void OnCancelFileInternalEvent(CancelFileInternalEvent cancelFileEvent)
        {
            var sessionId = cancelFileEvent.SessionId;
            var fileId = cancelFileEvent.FileID;
            // Only a leaf file of an existing session is rejected; unknown sessions, unknown ids
            // and folders are ignored. Stored node state is not changed here.
            if (!_transfersEntities.SessionExists(sessionId))
            {
                return;
            }

            var sessionNode = _transfersEntities.GetSession(sessionId).LocateFileInSession(fileId);
            if (sessionNode == null)
            {
                return;

            }
            if (!sessionNode.IsLeaf())
            {
                return;
            }

            _dalroFenManagerService.RejectFile(sessionId, fileId);
        }

        private static bool IsCancelable(SessionNodeStatus status)
        {
            // Pending and InProgress are the only cancelable states.
            return status switch
            {
                SessionNodeStatus.Pending => true,
                SessionNodeStatus.InProgress => true,
                _ => false
            };
        }

        private void OnCancelTransferInternalEvent(CancelTransferInternalEvent cancelTransferInternal)
        {
            var sessionId = cancelTransferInternal.SessionId;
            _transfersEntities.UpdateSession(sessionId, session =>
            {
                // The session state is set to Canceled first and then recomputed by
                // RefreshSessionStatus from the node states.
                session.State = SessionNodeStatus.Canceled;
                SessionUtilities.Visit(session.Root, sessionNode =>
                {
                    if (IsCancelable(sessionNode.State)) // if pending or downloading
                    {
                        sessionNode.State = SessionNodeStatus.Canceled;
                    }
                });

                SessionUtilities.RefreshSessionStatus(session);
            });
            // Flushed before the engine cancel, so the stored Canceled state does not depend on
            // the engine's result.
            _transfersEntities.Flush();

            _log.Log(DalrofenLogLevel.LogTrace, () => $"CancelTransfer ({sessionId}).");
            var result = _dalroFenManagerService.CancelTransfer(sessionId);
            _log.Log(DalrofenLogLevel.LogInfo, () => $"FINISHED CancelTransfer ({sessionId})->{result}.");
        }

        public void OnPeerRequestSession(PeerRequestSessionClientNotification notification)
        {
            _log.Log(DalrofenLogLevel.LogDebug, () => $"OnPeerRequestSession: {notification.ToJson()}.");
            var session = notification.RequestedEvent;
            // This handler is public and is not registered in SetupInternalEvents; the requested
            // session is stored as incoming.
            _transfersEntities.AddSessionIncoming(session);
        }

        private Session AddNewDownloadSession(Guid sessionId, string peer, string[] fullFileNames, StartSource source)
        {
            // An existing session with this id is reused. Otherwise a new one is created with an
            // empty root, Out direction, the current UTC time and the Downloads folder.
            var session = _transfersEntities.SessionExists(sessionId) ? _transfersEntities.GetSession(sessionId) : null;
            var resultSessionRootFile = SessionUtilities.BuildSessionRoot(Array.Empty<TransferDetailedFile>(), peer);
            if (session is null)
            {
                session = new Session(sessionId, resultSessionRootFile, InOut.Out, source, DateTime.UtcNow, KnownFolders.DownloadsFolder);
            }

            // DestinationDir is always overwritten with the path GetParentPath derives from the
            // file names, in slash form.
            session.DestinationDir = SessionUtilities.GetParentPath(fullFileNames).PathToSlashes();

            _transfersEntitiesInternal.AddSession(session);
            _log.Log(DalrofenLogLevel.LogInfo, () => $"_dalroFenManagerService.NewDownload ('{peer}', {fullFileNames.FileNamesToHashes()}) => '{sessionId}'.");

            return session;
        }

        private void OnNewDownloadInternalEvent(NewDownloadInternalEvent newDownload)
        {
            var peer = newDownload.Peer;
            var fullFileNames = newDownload.FullFileNames;
            _log.Log(DalrofenLogLevel.LogInfo
                , () => $"Start of NewDownload('{peer}', {fullFileNames.FileNamesToHashes()})");
            // Paths are made absolute first, so both the engine file paths and DestinationDir are
            // built from full paths.
            var absoluteFullFileNames = fullFileNames.Select(Path.GetFullPath).ToArray();

            var filePaths = DalroFenNewDownloadFileExtensions.ToFilePaths(absoluteFullFileNames.Select(path => path.PathToSlashes()));

            // The engine creates the transfer first, and its returned id becomes the key of the
            // stored session.
            var sessionId = _dalroFenManagerService.NewTransfer(peer, filePaths);
            var session = AddNewDownloadSession(sessionId, peer, absoluteFullFileNames, newDownload.StartSource);
            EventNotifier.OnNewDownload.Invoke(session);
            _transfersEntities.Flush();
        }

        public void NotifyInternalEventTyped<T>(T mapper) where T : DalroFenInternalEvent
        {
            // Routes the event through the same notifier whose handlers were registered in
            // SetupInternalEvents.
            EventNotifier.NotifyInternalEventTyped(mapper);
        }
    }
}
