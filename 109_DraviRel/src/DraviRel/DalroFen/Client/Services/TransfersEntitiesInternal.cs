/*
 * Applies transfer events to stored sessions, changing file, parent folder and session states and
 * byte counts inside ILiteDbFactory update callbacks. Accepting a download sets the destination
 * and marks the chosen files and their ancestors InProgress. Progress events push byte counts up
 * the parent chain. Finish events either fail or cancel open files across the session, or settle
 * one file or the whole session. After a finish, a session in Success or PartialSuccess that is
 * not yet fully completed triggers OnSessionFinishedAction once. Updates that find nothing are
 * logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using DraviRel.DalroFen.Client.Common;
using DraviRel.DalroFen.Client.Core.Logging;
using DraviRel.DalroFen.Client.Core.DalroFenEvents;
using DraviRel.DalroFen.Client.Entities.Sessions;
using DraviRel.DalroFen.Client.Utilities;

namespace DraviRel.DalroFen.Client.Services
{
    [UsedImplicitly]
    internal class TransfersEntitiesInternal : ITransfersEntitiesInternal
    {
        /// <summary>
        /// Defaults to a no-op so CompleteSession can call it without a null check; assigning it
        /// hooks into each session's completion.
        /// </summary>
        public Action<Session> OnSessionFinishedAction { get; set; } = _ => { };

        private readonly ILiteDbFactory _liteDbFactory;
        private readonly IDalroFenLogging _log;

        public TransfersEntitiesInternal(ILiteDbFactory liteDbFactory, IDalroFenLogging log)
        {
            _liteDbFactory = liteDbFactory;
            _log = log;
        }

        public void AddSession(Session session)
        {
            _liteDbFactory.AddSession(session);
        }

        public void AcceptDownload(Guid transfer, string[] fileIds, string destPath)
        {
            // All of these changes happen inside one UpdateSession callback on the session that
            // the store supplies.
            _liteDbFactory.UpdateSession(transfer, session =>
            {
                session.DestinationDir = StringReconverter.PathToSlashes(destPath);
                session.AcceptedTime = DateTime.UtcNow;
                session.Root.UpdateFullPathForFiles(string.Empty);
                AcceptedDownloadsFileStatesUpdated(fileIds, session);
            });
        }

        /// <summary>
        /// Marks only the files whose Id is in fileIds, plus every ancestor of each, as InProgress;
        /// unlisted files keep their state and an id matching no file is ignored. The parents
        /// dictionary is built once per session and reused for every file.
        /// </summary>
        private static void AcceptedDownloadsFileStatesUpdated(string[] fileIds, Session session)
        {
            var fileNamesHash = new HashSet<string>(fileIds);
            var files = session.GetFiles()
                .Where(sessionNode => fileNamesHash.Contains(sessionNode.Id)).ToArray();
            var sessionParentsDictionary = SessionParentsBuilder.BuildSessionParentsDictionary(session);
            foreach (var file in files)
            {
                file.State = SessionNodeStatus.InProgress;
                var parents = SessionParentsBuilder.BuildParentsArrayWithParentsDictionary(sessionParentsDictionary, file);
                foreach (var parent in parents)
                {
                    parent.State = SessionNodeStatus.InProgress;
                }
            }
        }

        public void OnSessionFileStarted(TransferStartedEvent transferData)
        {
            // Starting any one file marks that file, all its parents and the whole session
            // InProgress.
            _liteDbFactory.UpdateSessionFile(transferData.TransferID, transferData.FileID, (session, file, parents) =>
            {
                file.State = SessionNodeStatus.InProgress;
                foreach (var parent in parents)
                {
                    parent.State = SessionNodeStatus.InProgress;
                }

                session.State = SessionNodeStatus.InProgress;
            });
        }

        private static bool IsFileInNonActiveState(SessionNode file)
        {
            switch (file.State)
            {
                case SessionNodeStatus.Success:
                case SessionNodeStatus.Fail:
                case SessionNodeStatus.Canceled:
                case SessionNodeStatus.PartialSuccess:
                    return true;
                default:
                    return false;
            }
        }

        public void OnSessionUpdated(TransferProgressEvent transferData)
        {
            // When UpdateSessionFile returns false, the logged error treats the file as not found
            // in the session.
            if (!_liteDbFactory.UpdateSessionFile(transferData.TransferID, transferData.FileID, (session, file, parents) =>
            {
                 // Late progress for a file already in a finished state is ignored, so a Success,
                 // Fail or Canceled result is never overwritten.
                 if (IsFileInNonActiveState(file))
                     return;
                 file.Downloaded = transferData.Transferred;
                 // A file becomes Success once the reported bytes equal its size: with Size 500,
                 // Transferred 500 gives Success and 499 keeps it InProgress.
                 file.State = file.Downloaded == file.Size ? SessionNodeStatus.Success : SessionNodeStatus.InProgress;

                 foreach (var parent in parents)
                 {
                     // Each parent's count is recomputed from its children instead of being
                     // incremented; for example, children at 200 and 300 give 500, so a folder of
                     // Size 500 becomes Success.
                     parent.Downloaded = parent.Children.Sum(c => c.Downloaded);
                     parent.State = parent.Downloaded == parent.Size
                         ? SessionNodeStatus.Success
                         : SessionNodeStatus.InProgress;
                 }

                 session.RefreshSessionStatus();
            }))
            {
                _log.Error(() => $"OnSessionUpdated: File: {transferData.FileID} not found in session: {transferData.TransferID}.");
            }
        }
        
        /// <summary>
        /// Returns true only on the first call for a session in Success or PartialSuccess. The
        /// callback runs before FinishedTime and IsFullyCompleted are set, and IsFullyCompleted
        /// then blocks a second completion.
        /// </summary>
        private bool CompleteSession(Session session)
        {
            if (!IsStatusFinishable(session))
                return false;
            OnSessionFinishedAction(session);
            session.FinishedTime = DateTime.UtcNow;
            session.IsFullyCompleted = true;
            return true;
        }

        public Guid? OnSessionFinished(TransferFinishedEvent transferData)
        {
            var sessionId = transferData.TransferID;
            var eventData = transferData.EventData;
            var fileId = eventData.FileID;
            var status = (TransferFinishStatus) eventData.Status;

            // Each when-clause performs its update while matching. If the update returns false,
            // that case does not match and the event falls through to the finish handling below;
            // otherwise null is returned with no completion check.
            switch (transferData.Reason)
            {
                case "TransferFailed" when UpdateFailedTransfer(sessionId, status):
                case "TransferCanceled" when UpdateCancelTransfer(sessionId, status):
                case "FileRejected" when UpdateCancelFile(sessionId, eventData.FileID, status):
                    return null;
            }

            // An empty FileID means the event concerns the whole session; otherwise it settles one
            // file.
            if (string.IsNullOrEmpty(fileId))
            {
                return UpdatedFinishedSessionState(sessionId, eventData);
            }

            return UpdateFinishedFileInSession(sessionId, fileId, eventData);
        }

        private Guid? UpdatedFinishedSessionState(Guid sessionId, DalroFenEventErrorData eventData)
        {
            var isFinished = false;
            if (!_liteDbFactory.UpdateSession(sessionId, session =>
            {
                session.Root.ErrorId = (TransferFinishStatus) eventData.Status;
                // Any status other than Ok fails the session, and RefreshSessionStatus runs before
                // CompleteSession reads the state.
                session.State = eventData.Status == (int) TransferFinishStatus.Ok
                    ? SessionNodeStatus.Success
                    : SessionNodeStatus.Fail;
                _log.Log(DalrofenLogLevel.LogInfo, () => $"SessionFinished '{sessionId}' State: {session.Root.ErrorId}.");
                session.RefreshSessionStatus();
                if (CompleteSession(session))
                    isFinished = true;
            }))
            {
                _log.Error(() => $"OnSessionFinished: Session not found: '{sessionId}'.");
            }

            // Returns the id only when this event completed the session, so a caller sees each
            // session's completion once.
            return isFinished ? (Guid?) sessionId : null;
        }

        private Guid? UpdateFinishedFileInSession(Guid sessionId, string fileName, DalroFenEventErrorData eventData)
        {
            var isFinished = false;
            if (!_liteDbFactory.UpdateSessionFile(sessionId, fileName, (session, sessionFile, parents) =>
            {
                sessionFile.FinalFileName = sessionFile.FileName;

                sessionFile.ErrorId = (TransferFinishStatus) eventData.Status;
                sessionFile.DetailedError = sessionFile.ErrorId.ToDescription();
                sessionFile.State = eventData.Status == (int) TransferFinishStatus.Ok
                    ? SessionNodeStatus.Success
                    : SessionNodeStatus.Fail;

                _log.Log(DalrofenLogLevel.LogInfo, () => $"UpdateFinishedFileInSession '{sessionId}' FileName: {fileName.FileNameToHash()} State: {session.Root.ErrorId}.");

                // Success forces Downloaded up to Size even if progress events fell short, and
                // Fail resets it to 0 before the sizes are recomputed.
                switch (sessionFile.State)
                {
                    case SessionNodeStatus.Success:
                        sessionFile.Downloaded = sessionFile.Size; // in case transfer not finish correctly tests requirement
                        break;
                    case SessionNodeStatus.Fail:
                    case SessionNodeStatus.Canceled:
                        sessionFile.Downloaded = 0;
                        break;
                }

                session.RefreshSessionStatus();

                // Status and sizes are refreshed before CompleteSession, which decides from the
                // refreshed session State.
                session.RefreshSessionSizes();
                if (CompleteSession(session))
                    isFinished = true;
                
            }))
            {
                _log.Error(() => $"OnSessionFinished: File: '{fileName.FileNameToHash()}' not found in session: '{sessionId}'.");
            }

            return isFinished ? (Guid?) sessionId : null;
        }

        /// <summary>
        /// None, Pending and InProgress are the states still open; files that have already finished
        /// keep their own result when the whole transfer fails or is canceled.
        /// </summary>
        private static bool IsStateFailable(SessionNode sessionNode)
        {
            switch (sessionNode.State)
            {
                case SessionNodeStatus.None:
                case SessionNodeStatus.Pending:
                case SessionNodeStatus.InProgress:
                    return true;
                default:
                    return false;
            }
        }

        private bool UpdateFailedTransfer(Guid sessionId, TransferFinishStatus status)
        {
            return _liteDbFactory.UpdateSession(sessionId, session =>
            {
                var statusDescription = status.ToDescription();
                // The description is computed once and shared by every matching file; ForAll then
                // runs the per-file writes in parallel.
                session.GetFiles().Where(IsStateFailable).AsParallel().ForAll(f =>
                {
                    f.State = SessionNodeStatus.Fail;
                    f.ErrorId = status;
                    f.DetailedError = statusDescription;
                });
                session.RefreshSessionStatus();
            });
        }

        private static bool IsStateCancellable(SessionNode sessionNode)
        {
            switch (sessionNode.State)
            {
                case SessionNodeStatus.None:
                case SessionNodeStatus.Pending:
                case SessionNodeStatus.InProgress:
                    return true;
                default:
                    return false;
            }
        }

        private bool UpdateCancelTransfer(Guid sessionId, TransferFinishStatus status)
        {
            return _liteDbFactory.UpdateSession(sessionId, session =>
            {
                var statusDescription = status.ToDescription();
                session.GetFiles().Where(IsStateCancellable).AsParallel().ForAll(f =>
                {
                    f.State = SessionNodeStatus.Canceled;
                    f.ErrorId = status;
                    f.DetailedError = statusDescription;
                });
                session.RefreshSessionStatus();
            });
        }

        private bool UpdateCancelFile(Guid sessionId, string fileIndex, TransferFinishStatus status)
        {
            // Cancels this one file whatever its current state, unlike the whole-transfer paths,
            // and ignores the parents that the store passes in.
            return _liteDbFactory.UpdateSessionFile(sessionId, fileIndex, (session, file, _) =>
            {
                file.State = SessionNodeStatus.Canceled;
                file.ErrorId = status;
                file.DetailedError = status.ToDescription();
                session.RefreshSessionStatus();
            });
        }

        /// <summary>
        /// A session already marked IsFullyCompleted is never finishable again; otherwise only
        /// Success and PartialSuccess qualify, so Fail or Canceled sessions never reach
        /// OnSessionFinishedAction.
        /// </summary>
        private static bool IsStatusFinishable(Session session)
        {
            return !session.IsFullyCompleted
                && session.State switch
                {
                    SessionNodeStatus.Success => true,
                    SessionNodeStatus.PartialSuccess => true,
                    _ => false
                };
        }

    }
}
