/*
 * Public facade over transfer sessions. It offers queries filtered by peer, direction and pending
 * state, and async operations to create, accept, reject, cancel, remove and clean up transfers. An
 * internal extension adds Start, Stop, an IsStarted flag and termination of a single file with a
 * reason.
 */
using System;
using System.Threading.Tasks;
using DraviRel.MelranexDrop.Client.Entities.Sessions;

namespace DraviRel.MelranexDrop.Client.Common;

public interface ITransfersEntities
{
    Session GetSession(Guid sessionId);
    Session[] GetAllSessions();
    Session[] GetPendingSessionsByDirection(InOut direction);
    Session[] GetAllPendingSessions();
    Session[] GetPeerSessions(string peer);
    Session[] GetUserIncomingPendingSessions(string peer);
    Session[] GetDownloadsSessions(string peer);
    Session[] GetSentSessions(string peer);
    Task ClearTransferHistoryAsync(string peer, InOut direction);
    Task<bool> RemoveFileAsync(Guid transferId, string fileId);
    Task<bool> DeleteSessionAsync(Guid transferId);
    /// <summary>
    /// Takes any predicate over sessions, whereas the other Get methods apply fixed filters.
    /// </summary>
    Session[] GetAllWhere(Func<Session, bool> func);
    Task<bool> CancelTransferAsync(Guid transferId);

    Task<bool> RejectFileAsync(Guid transferId, string fileId);

    Task<bool> RejectFilesAsync(InOut direction, string peerId);

    /// <summary>
    /// A null result means no transfer id was produced.
    /// </summary>
    Task<Guid?> NewTransferAsync(
        string peerId,
        string[] fullFileNames,
        StartSource source);

    Task AcceptTransfersAsync(AcceptTransferInfo[] transfers, string destinationPath);

    /// <summary>
    /// Takes the peers that still exist, so transfers for any peer missing from the array are the
    /// ones affected.
    /// </summary>
    Task RemoveNotExistingPeersAsync(string[] existingPeers);

    string GetPath(Guid transferId, string fileId);
}

internal interface ITransfersEntitiesEx : ITransfersEntities
{
    bool IsStarted { get; }

    Task Start();
    Task Stop();
    Task<bool> TryTerminateAsync(Guid transferId, string fileId, string reason);
}
