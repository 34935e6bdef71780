/*
 * Provides queries and commands over transfer sessions. Queries read the repository's sessions.
 * Removals, rejections, new transfers and downloads call the manager service, and when a call
 * succeeds the change is passed to the event notifier and the repository. A folder id is expanded
 * to its leaf nodes; if their count equals the session's file count, the whole session is handled
 * instead of each file. A transfer or file not yet in a terminal state cannot be purged at once,
 * so it is recorded in a marked-for-removal collection and finalized or rejected;
 * TryTerminateAsync later purges it when the matching reason arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;
using DraviRel.DalroFen.Client.Core.Logging;
using DraviRel.DalroFen.Client.Core.DalroFenEvents;
using DraviRel.DalroFen.Client.DalroFenWrap;
using DraviRel.DalroFen.Client.Entities;
using DraviRel.DalroFen.Client.Entities.Sessions;
using DraviRel.DalroFen.Client.Common;
using DraviRel.DalroFen.Client.Utilities;
using BrareVan.DalroFen.Utilities;

namespace DraviRel.DalroFen.Client.Services
{
    /// <summary>
    ///  This service class encapsulated nordrop interaction integration logic
    /// </summary>
    internal class Transfers : ITransfersEntitiesEx
    {
        private readonly IDalroFenManagerService _dalroFenService;
        private readonly ITransferRepository _repository;
        private readonly TransferEventNotifier _eventNotifier;
        private readonly IDalroFenLogging _log;
        /// <summary>
        /// Set only by Start and Stop, and so follows the repository's lifecycle; commands check
        /// the manager service's own IsStarted through IsDropStarted instead.
        /// </summary>
        public bool IsStarted { get; private set; } = false;

        /// <summary>
        /// Files of unfinished transfers waiting to be purged, keyed by transfer id.
        /// MarkForRemoval(transferId, fileId) adds to it, and TryRemoveMarkedAsync(transferId,
        /// fileId) takes out one file id at a time; the emptied list stays in the dictionary.
        /// </summary>
        private readonly Dictionary<Guid, List<string>> _filesMarkedForRemoval = new Dictionary<Guid, List<string>>();
        /// <summary>
        /// Running transfers that were asked to finalize. Each is purged once TryTerminateAsync
        /// receives TransferCanceled or TransferFinalized for it.
        /// </summary>
        private readonly List<Guid> _transfersMarkedForRemoval = new List<Guid>();

        public Transfers(IDalroFenLogging log, IDalroFenManagerService dalroFenService, ITransferRepository repository, TransferEventNotifier eventNotifier)
        {
            _log = log;
            _dalroFenService = dalroFenService;
            _repository = repository;
            _eventNotifier = eventNotifier;
        }

        public async Task Start()
        {
            // The repository is started first, so IsStarted turns true only after that call
            // completes; if it throws, IsStarted stays false.
            await _repository.Start();
            IsStarted = true;
        }

        public async Task Stop()
        {
            // If Start never completed, Stop does nothing and the repository is not stopped.
            if (!IsStarted)
            {
                return;
            }

            await _repository.Stop();
            IsStarted = false;
        }

        public Session[] GetAllSessions()
        {
            return _repository.GetAll().ToArray();
        }

        public Session[] GetPendingSessionsByDirection(InOut direction)
        {
            // Pending is read from the session's root node, not from its individual files.
            return _repository.GetAll().Where(s => s.Root.State == SessionNodeStatus.Pending && s.Direction == direction).ToArray();
        }

        public Session[] GetAllPendingSessions()
        {
            return _repository.GetAll().Where(session => session.Root.State == SessionNodeStatus.Pending).ToArray();
        }

        public Session[] GetPeerSessions(string peer)
        {
            return _repository.GetAll().Where(s => s.Peer == peer).ToArray();
        }
        public Session[] GetUserIncomingPendingSessions(string peer)
        {
            // The three peer queries split sessions as follows: incoming and pending here,
            // incoming and no longer pending in GetDownloadsSessions, and outgoing in any state in
            // GetSentSessions.
            return GetPeerSessions(peer)
                .Where(s => s.Root.State == SessionNodeStatus.Pending && s.Direction == InOut.In)
                .ToArray();
        }

        public Session[] GetDownloadsSessions(string peer)
        {
            // Includes terminated incoming sessions, since only the Pending root state is
            // excluded.
            return GetPeerSessions(peer)
                .Where(s => s.Direction == InOut.In && s.Root.State != SessionNodeStatus.Pending)
                .ToArray();
        }

        public Session[] GetSentSessions(string peer)
        {
            return GetPeerSessions(peer)
                .Where(s => s.Direction == InOut.Out)
                .ToArray();
        }

        public async Task ClearTransferHistoryAsync(string peer, InOut direction)
        {
            if (!IsDropStarted())
            {
                return;
            }

            // Only terminated sessions are chosen, so RemoveTransferAsync purges each one at once
            // instead of marking it.
            foreach (var t in GetPeerSessions(peer).Where(t => t.IsTerminated && t.Direction == direction))
            {
                await RemoveTransferAsync(t).ConfigureAwait(false);
            }
        }

        public async Task<bool> RemoveFileAsync(Guid transferId, string fileId)
        {
            if (!IsDropStarted())
            {
                return false;
            }

            // The message is built in a lambda, so the string is formatted only if the logger uses
            // it.
            _log.Log(LogLevel.Debug, () => $"RemoveFile('{transferId}', '{fileId}') (session|folder|file)");

            Session session = _repository.Find(transferId);
            SessionNode node = session?.Find(fileId);

            if (session == null || node == null)
            {
                return false;
            }

            // fileId may name a file or a folder. A folder goes through TraverseFolder, with
            // whole-session removal and per-file removal as its two actions.
            if (node.IsFile())
            {
                return await RemoveFileAsync(session, node).ConfigureAwait(false);
            }

            return await TraverseFolder(
                        session,
                        fileId,
                        RemoveTransferAsync,
                        RemoveFileAsync).ConfigureAwait(false);
        }

        private async Task<bool> RemoveFileAsync(Session session, SessionNode path)
        {
            // When the session holds a single file, the session itself is removed through
            // RemoveTransferAsync instead of removing that file.
            if (session.GetFiles().Count() == 1)
            {
                return await RemoveTransferAsync(session).ConfigureAwait(false);
            }

            // A file still in progress is marked and rejected, and false is returned because
            // nothing is removed yet; the purge happens in TryRemoveMarkedAsync after a
            // FileRejected termination.
            if (!path.IsTerminalState())
            {
                MarkForRemoval(session.SessionId, path.Id);
                await _dalroFenService.RejectFileAsync(session.SessionId, path.Id).ConfigureAwait(false);
                return false;
            }

            var result = await _dalroFenService.RemoveTransferFileAsync(session.SessionId, path.Id).ConfigureAwait(false);
            var isRemoved = result == DalrofenResult.ResOk;
            // Only on ResOk is the removal announced, first through the notifier and then to the
            // repository.
            if (isRemoved)
            {
                // notify
                await _eventNotifier.Notify(new TransferRemovedEvent { FileId = path.Id, TransferId = session.SessionId });
                _repository.OnRemoved(new TransferRemovedEvent { FileId = path.Id, TransferId = session.SessionId });
            }

            return isRemoved;
        }

        public Session GetSession(Guid sessionId)
        {
            return _repository.Find(sessionId);
        }

        public async Task<bool> DeleteSessionAsync(Guid transferId)
        {
            if (!IsDropStarted())
            {
                return false;
            }

            Session session = _repository.Find(transferId);
            if (session == null)
            {
                return false;
            }

            return await RemoveTransferAsync(session).ConfigureAwait(false);
        }

        private async Task<bool> RemoveTransferAsync(Session transfer)
        {
            // A running transfer is marked and finalized, and the finalize result is returned; the
            // purge itself waits for a later TransferCanceled or TransferFinalized in
            // TryTerminateAsync.
            if (!transfer.IsTerminated)
            {
                MarkForRemoval(transfer.SessionId);
                return await _dalroFenService.FinalizeTransferAsync(transfer.SessionId).ConfigureAwait(false);
            }

            // A terminated transfer is purged at once, and the notifier and repository are updated
            // only on ResOk.
            var result = await _dalroFenService.PurgeTransfersAsync(new Guid[] { transfer.SessionId }).ConfigureAwait(false);
            var isRemoved = result == DalrofenResult.ResOk;
            if (isRemoved)
            {
                // notify
                await _eventNotifier.Notify(new TransferRemovedEvent { TransferId = transfer.SessionId });
                _repository.OnRemoved(new TransferRemovedEvent { TransferId = transfer.SessionId });
            }

            return isRemoved;
        }

        private async Task TryRemoveMarkedAsync(Guid transferId)
        {
            if (!_transfersMarkedForRemoval.Contains(transferId))
            {
                return;
            }

            // The id is taken out of the list before the purge, so a failed purge is only logged
            // and is not tried again.
            _transfersMarkedForRemoval.Remove(transferId);
            var result = await _dalroFenService.PurgeTransfersAsync(new Guid[] { transferId }).ConfigureAwait(false);
            if (result == DalrofenResult.ResOk)
            {
                // notify
                await _eventNotifier.Notify(new TransferRemovedEvent { TransferId = transferId });
                _repository.OnRemoved(new TransferRemovedEvent { TransferId = transferId });
            }
            else
            {
                _log.Log(LogLevel.Debug, () => $"TryRemoveMarkedAsync did not remove transfer file (transferID: {transferId})");
            }
        }

        public async Task RemoveAllPeerSession(string peer)
        {
            // A null or empty peer does nothing. Sessions are removed one after another, and each
            // result is ignored.
            if (string.IsNullOrEmpty(peer))
            {
                return;
            }

            Session[] sessions = _repository.GetAll().Where(t => t.Peer == peer).ToArray();
            foreach (Session t in sessions)
            {
                await RemoveTransferAsync(t).ConfigureAwait(false);
            }
        }

        public Session[] GetAllWhere(Func<Session, bool> func)
        {
            return _repository.GetAll().Where(func).ToArray();
        }

        /// <summary>
        /// Collects the leaf nodes under the folder and compares their count with the session's
        /// file count. Example: in a 3-file session, a folder holding 2 files runs transformPath
        /// twice and returns true only if both calls return true; a folder holding all 3 runs
        /// transformTransfer once. Every path is processed even after one returns false.
        /// </summary>
        private async Task<bool> TraverseFolder(
            Session session,
            string folderID,
            Func<Session, Task<bool>> transformTransfer,
            Func<Session, SessionNode, Task<bool>> transformPath)
        {
            SessionNode folderNode = session.Find(folderID);
            if (folderNode == null)
            {
                return false;
            }

            List<SessionNode> paths = new List<SessionNode>();

            folderNode.Visit(n =>
            {
                // Each leaf is looked up again through folderNode.Find, and a leaf that lookup
                // does not return is left out.
                if (n.IsLeaf())
                {
                    SessionNode node = folderNode.Find(n.Id);
                    if (node != null)
                    {
                        paths.Add(node);
                    }
                }
            }, true);

            if (paths.Count == session.GetFiles().Count())
            {
                return await transformTransfer(session).ConfigureAwait(false);
            }

            var results = new List<bool>();
            foreach (var p in paths)
            {
                results.Add(await transformPath(session, p).ConfigureAwait(false));
            }

            return results.All(r => r);
        }

        private void MarkForRemoval(Guid transferId)
        {
            _log.Log(LogLevel.Debug, () => $"MarkForRemoval('{transferId}')");

            _transfersMarkedForRemoval.Add(transferId);
        }

        private void MarkForRemoval(Guid transferId, string fileId)
        {
            _log.Log(LogLevel.Debug, () => $"MarkForRemoval('{transferId}', '{fileId}')");

            if (_filesMarkedForRemoval.TryGetValue(transferId, out var files))
            {
                files.Add(fileId);
            }
            else
            {
                _filesMarkedForRemoval.Add(transferId, new List<string> { fileId });
            }
        }

        public async Task<bool> TryTerminateAsync(Guid transferId, string fileId, string reason)
        {
            var isTerminated = false;
            // When a file id is present, this first tries to finalize an incoming transfer whose
            // files have all reached a terminal state.
            if (!string.IsNullOrEmpty(fileId))
            {
                isTerminated = await CancelTransferIncomingWhenAllDoneAsync(transferId);
            }

            // The reason string decides which marked item is purged. An unknown reason does no
            // purge, and the return value reflects only the finalize attempt above.
            switch (reason)
            {
                case "FileRejected":
                    await TryRemoveMarkedAsync(transferId, fileId).ConfigureAwait(false);
                    break;
                case "TransferCanceled":
                    await TryRemoveMarkedAsync(transferId).ConfigureAwait(false);
                    break;
                case "TransferFinalized":
                    await TryRemoveMarkedAsync(transferId).ConfigureAwait(false);
                    break;
            }

            return isTerminated;
        }

        private async Task TryRemoveMarkedAsync(Guid transferId, string fileId)
        {
            // Nothing happens unless this exact file of this transfer was marked, so a file
            // rejected by other means is left in place.
            if (!_filesMarkedForRemoval.TryGetValue(transferId, out var files))
            {
                return;
            }

            if (!files.Contains(fileId))
            {
                return;
            }

            // Only one occurrence of the id is removed before the purge, so a failure is logged
            // and not tried again.
            files.Remove(fileId);
            var result = await _dalroFenService.RemoveTransferFileAsync(transferId, fileId).ConfigureAwait(false);
            if (result == DalrofenResult.ResOk)
            {
                // notify
                await _eventNotifier.Notify(new TransferRemovedEvent { TransferId = transferId, FileId = fileId });
                _repository.OnRemoved(new TransferRemovedEvent { TransferId = transferId, FileId = fileId });
            }
            else
            {
                _log.Log(LogLevel.Debug, () => $"TryRemoveMarkedAsync did not remove transfer file (transferID: {transferId}, fileID: {fileId})");
            }
        }

        public async Task<bool> CancelTransferAsync(Guid transferId)
        {
            Session session = _repository.Find(transferId);
            // The checks short-circuit, so RejectFilesAsync runs only when the service is started
            // and the session exists and is not terminated.
            var isOk = IsDropStarted() && session != null && !session.IsTerminated;
            if (isOk)
            {
                // Any file already in a terminal state makes the result false, because
                // RejectFileAsync treats it as a failure.
                isOk = await RejectFilesAsync(session).ConfigureAwait(false);
            }
            return isOk;
        }

        public async Task<bool> CancelTransferIncomingWhenAllDoneAsync(Guid transferId)
        {
            Session session = _repository.Find(transferId);
            // No service-started check is made here. Outgoing sessions never qualify. Example: an
            // incoming session where one file is done and another is still downloading returns
            // false without calling the service.
            var isOK = session != null && session.Direction == InOut.In &&
                !session.IsTerminated &&
                session.GetFiles().All(p => p.IsTerminalState());

            if (isOK)
            {
                isOK = await _dalroFenService.FinalizeTransferAsync(session.SessionId).ConfigureAwait(false);
            }

            return isOK;
        }

        public async Task<bool> RejectFileAsync(Guid transferId, string fileId)
        {
            if (!IsDropStarted())
            {
                return false;
            }

            _log.Log(LogLevel.Debug, () => $"RejectFile('{transferId}', '{fileId}') (folder|file)");

            Session session = _repository.Find(transferId);
            SessionNode node = session?.Find(fileId);

            if (session == null || node == null)
            {
                return false;
            }

            // Works like RemoveFileAsync, but no item is marked for later removal, and a folder
            // that covers every file rejects all of the session's files.
            if (node.IsFile())
            {
                return await RejectFileAsync(session, node).ConfigureAwait(false);
            }

            return await TraverseFolder(
                session,
                fileId,
                RejectFilesAsync,
                RejectFileAsync).ConfigureAwait(false);
        }

        private async Task<bool> RejectFileAsync(Session transfer, SessionNode path)
        {
            // A file already in a terminal state returns false and is not sent to the service.
            var isOK = !path.IsTerminalState();
            if (isOK)
            {
                isOK = await _dalroFenService.RejectFileAsync(transfer.SessionId, path.Id).ConfigureAwait(false) == DalrofenResult.ResOk;
            }

            return isOK;
        }

        public async Task<bool> RejectFilesAsync(InOut direction, string peerId)
        {
            if (!IsDropStarted())
            {
                return false;
            }
            // The matching sessions are rejected at the same time through Task.WhenAll. The result
            // is true only if every file rejection succeeds, and it is also true when no session
            // matches, since All over an empty sequence is true.
            return (await Task.WhenAll(
                _repository.GetAll()
                    .Where(t => t.Direction == direction && t.Peer == peerId && !t.IsTerminated)
                    .Select(RejectFilesAsync)
                    .ToArray()).ConfigureAwait(false)).All(r => r);
        }

        private async Task<bool> RejectFilesAsync(Session transfer)
        {
            // Every file's rejection runs at the same time, and a session with no files gives
            // true.
            return (await Task.WhenAll(transfer.GetFiles().Select(p => RejectFileAsync(transfer, p)).ToArray()).ConfigureAwait(false)).All(r => r);
        }

        public async Task<Guid?> NewTransferAsync(string peerId, string[] fullFileNames, StartSource source)
        {
            if (!IsDropStarted())
            {
                return null;
            }

            _log.Log(LogLevel.Information, () => $"NewTransfer('{peerId}', {fullFileNames.FileNamesToHashes()})");

            // Relative names are resolved against the process's current directory by
            // Path.GetFullPath, then turned into slash-separated paths before they are sent to the
            // service.
            var files = fullFileNames
                .Select(p => System.IO.Path.GetFullPath(p))
                .Select(p => p.PathToSlashes())
                .ToFilePaths();

            var transferId = await _dalroFenService.NewTransferAsync(peerId, files).ConfigureAwait(false);
            // Guid.Empty from the service means the transfer was not created, and the caller gets
            // null.
            if (transferId == Guid.Empty)
            {
                _log.Error(() => $"NewTransfer() failed to find transfer '{transferId}'");
                return null;
            }

            var @event = new BrareVan.DalroFen.Core.DalroFenEvents.TransferInitiatedEvent
            {
                TransferId = transferId,
                Peer = peerId,
                Source = source,
                Files = files
            };

            // The new transfer is recorded in the repository directly; no event is sent through
            // the notifier.
            _repository.OnInitiated(@event);

            return transferId;
        }

        public async Task AcceptTransfersAsync(AcceptTransferInfo[] transfers, string destinationPath)
        {
            if (!IsDropStarted())
            {
                return;
            }

            _log.Log(LogLevel.Information, () => $"AcceptTransfers('{transfers.ToArrayString(", ")}', '{destinationPath}'): started");

            // Downloads for the listed files are requested before the session lookup, so they are
            // requested even when the session is not found locally.
            foreach (var info in transfers)
            {
                foreach (var file in info.FileIds)
                {
                    await _dalroFenService.DownloadAsync(info.Id, file, destinationPath).ConfigureAwait(false);
                }

                Session session = _repository.Find(info.Id);
                if (session == null)
                {
                    _log.Error(() => $"AcceptTransfers() cound not find transfer '{info.Id}'");
                    continue;
                }

                if (info.FileIds.Length == 0)
                {
                    // Workaround: Received incoming session has empty fileIds.
                    await RemoveTransferAsync(session).ConfigureAwait(false);
                    continue;
                }

                // The file ids are copied into an array before rejecting begins. The public
                // RejectFileAsync is used for each one, so a file already in a terminal state just
                // returns false.
                foreach (var fileId in session.GetFiles().Select(p => p.Id).Where(id => !info.FileIdSet.Contains(id)).ToArray())
                {
                    // Downloading is initiated per file, so every file in the transfer that
                    // is not part of the download must be rejected manually.
                    await RejectFileAsync(info.Id, fileId).ConfigureAwait(false);
                }
            }

            _log.Log(LogLevel.Debug, () => $"AcceptTransfers('{transfers.ToArrayString(", ")}', '{destinationPath}') finished");
        }

        /// <summary>
        /// Remove all sessions which are no longer present in "existingPeers" array
        /// </summary>
        public async Task RemoveNotExistingPeersAsync(string[] existingPeers)
        {
            // Peers are compared as exact strings. A null existingPeers makes the HashSet
            // constructor throw ArgumentNullException.
            var existingHash = new HashSet<string>(existingPeers);

            var peers = (from session
                         in _repository.GetAll().Select(x => x.Peer).Distinct().ToArray()
                         where !existingHash.Contains(session)
                         select session).ToArray();

            // Each distinct peer missing from the list has all of its sessions removed; running
            // ones are finalized and purged later.
            foreach (var peer in peers)
            {
                await RemoveAllPeerSession(peer).ConfigureAwait(false);
            }
        }

        public string GetPath(Guid transferId, string fileId)
        {
            // Returns null when the service is not started or when the transfer or node cannot be
            // found; otherwise SessionUtilities builds the path.
            if (!IsDropStarted())
            {
                return null;
            }

            Session session = _repository.Find(transferId);
            SessionNode path = session?.Find(fileId);

            if (session == null || path == null)
            {
                return null;
            }

            return SessionUtilities.GetPathOf(session, path);
        }

        private bool IsDropStarted()
        {
            // As a side effect, every guarded command that stops early because the service is down
            // also calls OnNotStarted on the notifier.
            if (!_dalroFenService.IsStarted)
            {
                _eventNotifier.OnNotStarted();
            }

            return _dalroFenService.IsStarted;
        }
    }
}
