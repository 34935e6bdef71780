/*
 * Asynchronous client contract for meshnet API operations: registering and deleting machines,
 * sending, accepting, cancelling and rejecting invites, setting per-peer permissions, renaming
 * machines, and reading peers, invites and machine lists. Every operation returns a Result, typed
 * where data comes back, and takes an optional CancellationToken that defaults to none.
 */
using BrareVan.LorbeRel.Common.Results;
using BrareVan.LorbeRel.Meshnet.App.Models.Contracts;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.Infrastructure;

internal interface IMeshnetApiClient
{
    Task<Result<MeshnetMachineInfo>> RegisterMachine(CancellationToken cancellationToken = default);
    Task<Result> DeleteMachine(string peerIdentifier, CancellationToken cancellationToken = default);
    Task<Result> DeleteLocalMachine(string peerIdentifier, CancellationToken cancellationToken = default);
    Task<Result> InviteDevice(MeshnetInviteDeviceInfo inviteDeviceInfo, CancellationToken cancellationToken = default);
    Task<Result> AcceptInvite(string inviteToken, MeshnetAcceptInviteInfo acceptInviteInfo, CancellationToken cancellationToken = default);
    /// <summary>
    /// Invites are cancelled or rejected by email address, while accepting one uses an invite
    /// token.
    /// </summary>
    Task<Result> CancelInvite(string email, CancellationToken cancellationToken = default);
    Task<Result> RejectInvite(string email, CancellationToken cancellationToken = default);
    Task<Result> SendFileTransferNotification(MeshnetFileTransferInfo transferInfo, CancellationToken cancellationToken = default);
    /// <summary>
    /// Each permission call sets one boolean flag for the peer named by peerIdentifier.
    /// </summary>
    Task<Result> PermissionIncomingConnection(string peerIdentifier, bool allowIncomingConnection, CancellationToken cancellationToken = default);
    Task<Result> PermissionTrafficRouting(string peerIdentifier, bool allowTrafficRouting, CancellationToken cancellationToken = default);
    Task<Result> PermissionLocalNetworkAccess(string peerIdentifier, bool allowLocalNetworkAccess, CancellationToken cancellationToken = default);
    Task<Result> PermissionPeerSendFiles(string peerIdentifier, bool allowSendFiles, CancellationToken cancellationToken = default);
    Task<Result> PermissionAlwaysAcceptFiles(string peerIdentifier, bool autoAccept, CancellationToken cancellationToken = default);
    Task<Result<MeshnetMap>> GetPeers(CancellationToken cancellationToken = default);
    /// <summary>
    /// Sent and received invites both come back as arrays of MeshnetInvitationMap.
    /// </summary>
    Task<Result<MeshnetInvitationMap[]>> GetSentInvites(CancellationToken cancellationToken = default);
    Task<Result<MeshnetInvitationMap[]>> GetReceivedInvites(CancellationToken cancellationToken = default);
    /// <summary>
    /// Peers are renamed by identifier, while the local machine is renamed by nickname alone.
    /// </summary>
    Task<Result> RenamePeerMachine(string peerIdentifier, string nickname, CancellationToken cancellationToken = default);
    Task<Result> RenameYourMachine(string nickname, CancellationToken cancellationToken = default);
    Task<Result<MeshnetMachineListElement[]>> GetMeshnetMachines(CancellationToken cancellationToken = default);
}
