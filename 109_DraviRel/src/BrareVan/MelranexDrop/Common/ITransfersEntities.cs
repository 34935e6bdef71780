/*
 * Declares the public surface over transfer sessions: synchronous queries by id, peer, direction
 * or pending state, and async actions on transfers and single files. The extended interface adds
 * start, stop and a started flag and stays internal. The module maps both interfaces to one shared
 * Transfers object, so lifecycle calls and queries act on the same state.
 */
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.MelranexDrop.Utilities;
using System;
using System.Threading.Tasks;

namespace BrareVan.MelranexDrop.Common
{
    ///<summary>
    /// TransferEntities(ITransferEntities) which enables adding, removing, except etc. like transfer specific actions.
    ///</summary>
    ///<remarks>
    /// Interface of transfer entities control.
    ///</remarks>
    public interface ITransfersEntities
    {
        /// <summary>
        /// Nullable result: an unknown session id can yield null.
        /// </summary>
        Session? GetSession(Guid sessionId);
        Session[] GetAllSessions();
        Session[] GetPendingSessionsByDirection(InOut direction);
        Session[] GetAllPendingSessions();
        Session[] GetPeerSessions(string peer);
        Session[] GetUserIncomingPendingSessions(string peer);

        Task<bool> RemoveFileAsync(Guid transferId, string fileId);

        Task<bool> DeleteSessionAsync(Guid transferId);

        /// <summary>
        /// Filters all sessions with an arbitrary predicate; the named getters above cover the
        /// common filters.
        /// </summary>
        Session[] GetAllWhere(Func<Session, bool> func);

        Task<bool> CancelTransferAsync(Guid transferId);

        Task<bool> RejectFileAsync(Guid transferId, string fileId);

        Task<bool> RejectFilesAsync(InOut direction, string peerId);

        /// <summary>
        /// Returns a nullable Guid, so the caller must check for null before using the id of the
        /// new transfer.
        /// </summary>
        Task<Guid?> NewTransferAsync(string peerId, string[] fullFileNames);

        Task AcceptTransfersAsync(AcceptTransferInfo[] transfers, string destinationPath);
        Task RemoveNotExistingPeersAsync(string[] existingPeers);
    }

    /// <summary>
    /// Internal extension used to start and stop the same instance that public callers query.
    /// </summary>
    internal interface ITransfersEntitiesEx : ITransfersEntities
    {
        bool IsStarted { get; }
        Task Start();
        Task Stop();
    }
}
