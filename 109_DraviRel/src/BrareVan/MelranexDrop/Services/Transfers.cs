/*
 * Manages file-transfer sessions held in a transfer repository and drives removal, rejection,
 * creation and acceptance through the manager service. Most mutating operations first call
 * IsDropStarted, which notifies the event notifier and makes them return false, null or nothing
 * when the service is not running. Successful removals are announced to the event notifier and
 * then applied to the repository, while rejections only go to the service. Start and Stop affect
 * the repository alone, and the query methods read the repository with no started check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.MelranexDrop.Common;
using BrareVan.MelranexDrop.Core;
using BrareVan.MelranexDrop.Core.MelranexDropEvents;
using BrareVan.MelranexDrop.Core.Logging;
using BrareVan.MelranexDrop.Entities;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.MelranexDrop.MelranexDropWrap;
using NorddropResult = BrareVan.MelranexDrop.Utilities.DalrofenResult;
using BrareVan.MelranexDrop.Utilities;
using Microsoft.Extensions.Logging;

namespace BrareVan.MelranexDrop.Services
{
    internal class Transfers : ITransfersEntitiesEx, ITransfersEntities
    {
        private readonly IMelranexDropManagerService _melranexDropService;
        private readonly ITransferRepository _repository;
        private readonly TransferEventNotifier _eventNotifier;
        private readonly IMelranexDropLogging _log;

        /// <summary>
        /// Tracks only the repository's start. The service's own IsStarted is checked separately by
        /// IsDropStarted.
        /// </summary>
        public bool IsStarted { get; private set; }

        public Transfers(IMelranexDropLogging log,
            IMelranexDropManagerService melranexDropService,
            ITransferRepository repository,
            TransferEventNotifier eventNotifier)
        {
            _log = log;
            _melranexDropService = melranexDropService;
            _repository = repository;
            _eventNotifier = eventNotifier;
        }


        public async Task Start()
        {
            await _repository.Start();
            IsStarted = true;
        }

        public async Task Stop()
        {
            // Stop before Start, or a second Stop, is a no-op.
            if (IsStarted == false)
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

        /// <summary>
        /// Pending is judged by the session's root node state alone, not by its individual files.
        /// </summary>
        public Session[] GetPendingSessionsByDirection(InOut direction)
        {
            return _repository
                .GetAll()
                .Where(s => s.Root.State == SessionNodeStatus.Pending && s.Direction == direction)
                .ToArray();
        }

        public Session[] GetAllPendingSessions()
        {
            return _repository.GetAll().Where(session => session.Root.State == SessionNodeStatus.Pending).ToArray();
        }

        public Session[] GetPeerSessions(string peer)
        {
            return _repository
                .GetAll()
                .Where(s => s.Peer == peer)
                .ToArray();
        }

        public Session[] GetUserIncomingPendingSessions(string peer)
        {
            return GetPeerSessions(peer)
                .Where(s => s.Root.State == SessionNodeStatus.Pending && s.Direction == InOut.In)
                .ToArray();
        }

        /// <summary>
        /// fileId may name a file or a folder. A folder is handed to TraverseFolder, which purges
        /// the whole session when the folder holds all of its files.
        /// </summary>
        public async Task<bool> RemoveFileAsync(Guid transferId, string fileId)
        {
            if (IsDropStarted() == false)
            {
                return false;
            }

            _log.Log(LogLevel.Debug, () => $"RemoveFile('{transferId}', '{fileId}') (session|folder|file)");


            var transfer = _repository.Find(transferId);
            var path = transfer?.Find(fileId);
            if (transfer == null || path == null)
            {
                return false;
            }

            if (path.IsFile())
            {
                return await RemoveFileAsync(transfer, path)
                    .ConfigureAwait(false);
            }

            return await TraverseFolder(
                transfer,
                fileId,
                RemoveTransferAsync,
                RemoveFileAsync)
                .ConfigureAwait(false);
        }

        private async Task<bool> RemoveFileAsync(Session session, SessionNode path)
        {
            // Removing the last file purges the whole session instead of leaving an empty one.
            if (session.GetFiles().Count() == 1)
            {
                return await RemoveTransferAsync(session)
                    .ConfigureAwait(false);
            }

            // A file still in progress is rejected rather than removed, and the method reports
            // false whatever the rejection result.
            if (path.IsTerminalState() == false)
            {
                await _melranexDropService.RejectFileAsync(session.SessionId, path.Id)
                    .ConfigureAwait(false);
                return false;
            }

            var isRemoved = await _melranexDropService.RemoveTransferFileAsync(session.SessionId, path.Id)
                .ConfigureAwait(false) == NorddropResult.ResOk;
            // On a service failure nothing is notified and the repository is left unchanged.
            if (isRemoved == false)
            {
                return isRemoved;
            }

            await _eventNotifier.Notify(new TransferRemovedEvent
            {
                FileId = path.Id,
                TransferId = session.SessionId,
            });
            _repository.OnRemoved(new TransferRemovedEvent
            {
                FileId = path.Id,
                TransferId = session.SessionId,
            });

            return isRemoved;
        }

        public Session? GetSession(Guid sessionId)
        {
            return _repository.Find(sessionId);
        }

        /// <inheritdoc/>
        public async Task<bool> DeleteSessionAsync(Guid transferId)
        {
            // False when the service is stopped, the id is unknown or the purge is not ResOk.
            if (IsDropStarted() == false)
            {
                return false;
            }

            var transfer = _repository.Find(transferId);
            if (transfer == null)
            {
                return false;
            }

            return await RemoveTransferAsync(transfer)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Purges a single session id through the service. Only on ResOk does it send an event
        /// carrying just TransferId, first to the notifier and then to the repository.
        /// </summary>
        private async Task<bool> RemoveTransferAsync(Session transfer)
        {
            var isRemoved = await _melranexDropService.PurgeTransfersAsync(new[] { transfer.SessionId })
                .ConfigureAwait(false) == NorddropResult.ResOk;
            if (isRemoved == false)
            {
                return isRemoved;
            }

            await _eventNotifier.Notify(new TransferRemovedEvent { TransferId = transfer.SessionId });
            _repository.OnRemoved(new TransferRemovedEvent { TransferId = transfer.SessionId });

            return isRemoved;
        }

        private async Task RemoveAllPeerSession(string peer)
        {
            // A null or empty peer is skipped, so sessions with no peer are never purged here.
            if (string.IsNullOrEmpty(peer))
            {
                return;
            }

            // Materialised before the loop, so removals made during it act on a fixed list.
            // Sessions are purged one after another, and individual failures are ignored.
            var transfers = _repository.GetAll().Where(t => t.Peer == peer).ToArray();
            foreach (var transfer in transfers)
            {
                await RemoveTransferAsync(transfer)
                    .ConfigureAwait(false);
            }
        }

        /// <inheritdoc/>
        public Session[] GetAllWhere(Func<Session, bool> func)
        {
            return _repository.GetAll().Where(func).ToArray();
        }

        /// <summary>
        /// Collects the leaf nodes under the folder, each re-found through folderNode. If their
        /// count equals the session's file count, the whole session goes to transformTransfer;
        /// otherwise each leaf goes to transformPath in turn. For example, with 3 files in the
        /// session, a folder holding all 3 purges or rejects the session, while a folder holding 2
        /// gives two per-file calls.
        /// </summary>
        private async Task<bool> TraverseFolder(
            Session session,
            string folderId,
            Func<Session, Task<bool>> transformTransfer,
            Func<Session, SessionNode, Task<bool>> transformPath)
        {
            var folderNode = session.Find(folderId);
            // An unknown folder id yields false without calling either transform.
            if (folderNode == null)
            {
                return false;
            }

            var paths = new List<SessionNode>();
            folderNode.Visit(n =>
            {
                if (n.IsLeaf())
                {
                    var answer = folderNode.Find(n.Id);
                    if (answer != null)
                    {
                        paths.Add(answer);
                    }
                }
            }, true);

            if (paths.Count == session.GetFiles().Count())
            {
                return await transformTransfer.Invoke(session).ConfigureAwait(false);
            }

            var results = new List<bool>();
            foreach (var p in paths)
            {
                results.Add(await transformPath(session, p).ConfigureAwait(false));
            }

            // True only if every per-leaf call succeeded. An empty leaf list gives true, because
            // All on no elements is true.
            return results.All(r => r == true);
        }

        public async Task<bool> CancelTransferAsync(Guid transferId)
        {
            var transfer = _repository.Find(transferId);
            // The && order skips the rejection, returning false, when the service is stopped, the
            // session is unknown or it has already terminated.
            var isCancelled = IsDropStarted() && transfer != null && transfer.IsTerminated == false;
            if (isCancelled)
            {
                isCancelled = await RejectFilesAsync(transfer).ConfigureAwait(false);
            }

            return isCancelled;
        }

        /// <inheritdoc/>
        public async Task<bool> RejectFileAsync(Guid transferId, string fileId)
        {
            // Mirrors RemoveFileAsync: a file is rejected alone, and a folder goes through
            // TraverseFolder, which rejects every file of the session when the folder holds them
            // all.
            if (IsDropStarted() == false)
            {
                return false;
            }

            _log.Log(LogLevel.Debug, () => $"RejectFile('{transferId}', '{fileId}') (folder|file)");

            var transfer = _repository.Find(transferId);
            var path = transfer?.Find(fileId);
            if (transfer == null || path == null)
            {
                return false;
            }

            if (path.IsFile())
            {
                return await RejectFileAsync(transfer, path)
                    .ConfigureAwait(false);
            }

            return await TraverseFolder(
                transfer,
                fileId,
                RejectFilesAsync,
                RejectFileAsync)
                .ConfigureAwait(false);
        }

        private async Task<bool> RejectFileAsync(Session transfer, SessionNode path)
        {
            // Files already in a terminal state are not sent to the service and count as not
            // rejected.
            var isRejected = !path.IsTerminalState();
            if (isRejected)
            {
                isRejected = await _melranexDropService
                .RejectFileAsync(transfer.SessionId, path.Id)
                .ConfigureAwait(false) == NorddropResult.ResOk;
            }

            return isRejected;
        }

        /// <inheritdoc/>
        public async Task<bool> RejectFilesAsync(InOut direction, string peerId)
        {
            if (IsDropStarted() == false)
            {
                return false;
            }

            // Matching sessions are handled concurrently, and so are the files inside each. With
            // no matching session the result is true.
            var results = await Task.WhenAll(_repository.GetAll()
                .Where(t => t.Direction == direction && t.Peer == peerId && t.IsTerminated == false)
                .Select(RejectFilesAsync)
                .ToArray())
                .ConfigureAwait(false);

            return results.All(r => r == true);
        }

        private async Task<bool> RejectFilesAsync(Session transfer)
        {
            // Any file already finished makes the session result false. For example, three files
            // with one complete give [true, true, false] and so false, even though two files were
            // rejected.
            var results = await Task.WhenAll(transfer.GetFiles()
                .Select(p => RejectFileAsync(transfer, p))
                .ToArray())
                .ConfigureAwait(false);

            return results.All(r => r == true);
        }

        /// <inheritdoc/>
        public async Task<Guid?> NewTransferAsync(string peerId, string[] fullFileNames)
        {
            if (IsDropStarted() == false)
            {
                return null;
            }

            _log.Log(LogLevel.Information, () => $"NewTransfer('{peerId}', {fullFileNames.FileNamesToHashes()})");

            // Names are made absolute against the current directory, converted by PathToSlashes,
            // and then turned into file path descriptors for the service.
            var descriptors = fullFileNames
                .Select(Path.GetFullPath)
                .Select(p => p.PathToSlashes())
                .ToFilePaths();

            var transferId = await _melranexDropService.NewTransferAsync(peerId, descriptors)
                .ConfigureAwait(false);
            // Guid.Empty from the service means failure. The caller gets null and the repository
            // records nothing.
            if (transferId == Guid.Empty)
            {
                _log.Error(() => $"NewTransfer() failed to find transfer '{transferId}'", null);
                return null;
            }
            // The repository learns of the session here with StartSource.FromClient, before the id
            // is returned.
            _repository.OnInitiated(new TransferInitiatedEvent(transferId, peerId, StartSource.FromClient, descriptors));
            return transferId;
        }

        /// <inheritdoc/>
        public async Task AcceptTransfersAsync(AcceptTransferInfo[] transfers, string destinationPath)
        {
            if (IsDropStarted() == false)
            {
                return;
            }

            _log.Log(LogLevel.Information, () => $"AcceptTransfers('{transfers.ToArrayString()}', '{destinationPath}'): started");

            foreach (var info in transfers)
            {
                // Downloads are requested one by one, and before the session lookup, so they go
                // out even when the session is not found below.
                foreach (var fileId in info.FileIds)
                {
                    await _melranexDropService.DownloadAsync(info.Id, fileId, destinationPath)
                        .ConfigureAwait(false);
                }

                var transfer = _repository.Find(info.Id);
                if (transfer == null)
                {
                    _log.Error(() => $"AcceptTransfers() could not find transfer '{info.Id}'", null);
                    continue;
                }

                // reject all file transfers that were not accepted.
                if (info.FileIds.Length == 0)
                {
                    // reject whole transfer
                    await RemoveTransferAsync(transfer)
                        .ConfigureAwait(false);
                }
                else
                {
                    // reject partial transfer
                    var notAccepted = transfer.GetFiles()
                        .Select(p => p.Id)
                        .Where(id => info.FileIdSet.Contains(id) == false)
                        .ToArray();
                    // Goes through the public RejectFileAsync, which re-checks the service and
                    // re-finds the session per id. For example, with files a, b and c and only a
                    // accepted, a is downloaded and b and c are rejected.
                    foreach (var id in notAccepted)
                    {
                        await RejectFileAsync(info.Id, id)
                            .ConfigureAwait(false);
                    }
                }
            }

            _log.Log(LogLevel.Debug, () => $"AcceptTransfers('{transfers.ToArrayString()}', '{destinationPath}') finished");
        }

        /// <inheritdoc/>
        public async Task RemoveNotExistingPeersAsync(string[] existingPeers)
        {
            // The set drops duplicate ids. An empty list leaves every peer with a non-empty id
            // absent, so all of their sessions are purged.
            var existingHash = new HashSet<string>();
            foreach (var peerId in existingPeers)
            {
                existingHash.Add(peerId);
            }

            // Each distinct peer in the repository that is not in the list has its sessions
            // purged. This path calls the service without the IsDropStarted check.
            foreach (var peer in _repository
                .GetAll()
                .Select(x => x.Peer)
                .Distinct()
                .ToArray()
                .Where(peer => existingHash.Contains(peer) == false)
                .ToArray())
            {
                await RemoveAllPeerSession(peer).ConfigureAwait(false);
            }
        }

        private bool IsDropStarted()
        {
            // The notifier hears about a stopped service on every failed check, so one caller
            // action can raise it more than once, for example once per rejected id in
            // AcceptTransfersAsync.
            if (_melranexDropService.IsStarted == false)
            {
                _eventNotifier.OnNotStarted();
            }

            return _melranexDropService.IsStarted;
        }
    }
}
