/*
 * Exposes session storage for transfers by handing calls to an ILiteDbFactory store and adding
 * filters by peer, direction and state. Start opens the store with the given database file name
 * and sets IsStarted; Stop closes the store only when IsStarted is true, so a second Stop does
 * nothing. Peer queries fetch all of one peer's sessions from the store and filter them in memory.
 * Pending-session queries instead pass a predicate to the store's GetAllWhere. Updates and
 * deletions pass their callbacks and ids through to the store unchanged.
 */
using JetBrains.Annotations;
using DraviRel.DalroFen.Client.Common;
using DraviRel.DalroFen.Client.Cooldown;
using DraviRel.DalroFen.Client.Core.Logging;
using DraviRel.DalroFen.Client.Core.DalroFenEvents;
using DraviRel.DalroFen.Client.Entities.Sessions;
using DraviRel.DalroFen.Client.Utilities;
using System;
using System.IO;
using System.Linq;

namespace DraviRel.DalroFen.Client.Services
{
    [UsedImplicitly]
    internal class TransfersEntities : ITransfersEntities
    {
        private readonly ILiteDbFactory _liteDbFactory;

        public TransfersEntities(ILiteDbFactory liteDbFactory)
        {
            _liteDbFactory = liteDbFactory;
        }

        public void Start(string dbFileName)
        {
            _liteDbFactory.Start(dbFileName);
            IsStarted = true;
        }

        /// <summary>
        /// Forces the session to incoming and pending before storing it, overwriting any direction
        /// and state the caller set.
        /// </summary>
        public void AddSessionIncoming(Session session)
        {
            session.Direction = InOut.In;
            session.State = SessionNodeStatus.Pending;
            _liteDbFactory.AddSession(session);
        }

        public void Stop()
        {
            if (!IsStarted)
                return;
            _liteDbFactory.Stop();
            IsStarted = false;
                
        }

        public bool IsStarted { get; private set; }

        public Session[] GetAllSessions()
        {
            return _liteDbFactory.GetAllSessions();
        }
        
        /// <summary>
        /// Selects pending sessions by predicate through the store, with a matching direction as an
        /// extra condition.
        /// </summary>
        public Session[] GetPendingSessionsByDirection(InOut direction)
        {
            return _liteDbFactory.GetAllWhere(s => s.State == SessionNodeStatus.Pending && s.Direction == direction );
        }
        public Session[] GetAllPendingSessions()
        {
            return _liteDbFactory.GetAllWhere(s => s.State == SessionNodeStatus.Pending);
        }

        public string[] GetAllPeers()
        {
            return _liteDbFactory.GetAllPeers();
        }

        public Session[] GetPeerSessions(string peer)
        {
            return _liteDbFactory.GetPeerSessions(peer);
        }

        public Session[] GetUserIncomingPendingSessions(string peer)
        {
            return GetPeerSessions(peer).Where(session => session.State == SessionNodeStatus.Pending && session.Direction == InOut.In).ToArray();
        }

        /// <summary>
        /// Keeps incoming sessions that are past the pending stage and not abandoned, so sessions
        /// in InProgress or Success are returned while Pending and Abandoned ones are not.
        /// </summary>
        public Session[] GetDownloadsSessions(string peer)
        {
            return GetPeerSessions(peer).Where(session => session.Direction == InOut.In && session.State != SessionNodeStatus.Pending && session.State != SessionNodeStatus.Abandoned)
                .ToArray();
        }

        public Session[] GetSentSessions(string peer)
        {
            return GetPeerSessions(peer).Where(session => session.Direction == InOut.Out).ToArray();
        }

        /// <summary>
        /// Success, Fail, Canceled and PartialSuccess count as finished; any other state, such as
        /// Pending or InProgress, gives false.
        /// </summary>
        private static bool IsFinishedState(SessionNodeStatus state)
        {
            switch (state)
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

        /// <summary>
        /// Removes possibility to resume the download
        /// </summary>
        public void ClearTransferHistory(string deviceIp, InOut direction)
        {
            // Deletes only finished sessions for this peer and direction; pending and in-progress
            // sessions of the same peer stay in the store.
            _liteDbFactory.DeleteMany(session => session.Peer == deviceIp && IsFinishedState(session.State) && session.Direction == direction);
        }

        public bool UpdateSession(Guid sessionId, Action<Session> modifySessionAction)
        {
            return _liteDbFactory.UpdateSession(sessionId, modifySessionAction);
        }

        public bool DeleteSessionFile(Guid sessionId, string fileId, Action<Session, SessionNode[]> modifySessionAction)
        {
            return _liteDbFactory.DeleteSessionFile(sessionId, fileId, modifySessionAction);
        }

        /// <summary>
        /// Passes an empty callback, so the file is deleted with no further change to the session.
        /// </summary>
        public bool RemoveFile(Guid sessionId, string fileId)
        {
            return DeleteSessionFile(sessionId, fileId, (a,b) => { });
        }

        /// <summary>
        /// Unlike the other lookups, a missing session is an error here: a null result from the
        /// store becomes an InvalidDataException that names the id.
        /// </summary>
        public Session GetSession(Guid sessionId)
        {
            var session = _liteDbFactory.GetSession(sessionId);
            return session ?? throw new InvalidDataException($"GetSession asked to get session that doesn't exist: {sessionId}.");
        }

        public bool DeleteSession(Guid sessionId)
        {
            return _liteDbFactory.DeleteSession(sessionId);
        }
        
        public void Flush()
        {
            _liteDbFactory.Flush();
        }

        public bool SessionExists(Guid sessionId)
        {
            return _liteDbFactory.SessionExists(sessionId);
        }

        public void RemoveAllPeerSession(string peer)
        {
            _liteDbFactory.RemoveAllPeerSession(peer);
        }

        public Session[] GetAllWhere(Func<Session, bool> func)
        {
            return _liteDbFactory.GetAllWhere(func);
        }

        public bool TryRemoveMarked(Guid transferID, string fileID)
        {
            return false;
        }

        public bool TryRemoveMarked(Guid transferID)
        {
            return false;
        }

        public bool CancelTransfer(Guid transferId)
        {
            return false;
        }

        public bool RejectFile(Guid transferId, string fileID)
        {
            return false;
        }

        public bool RejectFiles(InOut direction, string peerId)
        {
            return false;
        }

        public bool CancelTransferIncomingWhenAllDone(Guid transferId)
        {
            return false;
        }

        public Session NewTransfer(string peerIpText, string[] fileBrowserFileNames, StartSource startSource)
        {
            return null;
        }

        public void AcceptTransfers(TransferInfo[] transfers, string downloadsFolder)
        {
        }

        public void RemoveNotExistingPeers(string[] allPeers)
        {
        }

        public string GetPath(Guid transferId, string fileId)
        {
            return null;
        }
    }
}
