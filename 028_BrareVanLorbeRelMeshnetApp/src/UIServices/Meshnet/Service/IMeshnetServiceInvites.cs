/*
 * Asynchronous invite operations against the meshnet service: sending and accepting invites with
 * four permission flags, cancelling or rejecting by token, listing sent and received invites, and
 * syncing notifications with received ones.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;

internal interface IMeshnetServiceInvites
{
    Task<MeshnetReturnStatusWithError> InviteDevice(
        string email,
        bool allowIncomingConnection,
        bool allowTrafficRouting,
        bool allowPeerLocalNetworkAccess,
        bool allowPeerSendFiles);

    Task<MeshnetReturnStatusWithError> AcceptInvite(
        string inviteToken,
        bool allowIncomingConnection,
        bool allowTrafficRouting,
        bool allowPeerLocalNetworkAccess,
        bool allowPeerSendFiles);

    /// <summary>
    /// Returns MeshnetReturnStatus rather than the WithError variant that the other token
    /// operations return.
    /// </summary>
    Task<MeshnetReturnStatus> CancelInvite(string inviteToken);

    Task<MeshnetReturnStatusWithError> RejectInvite(string inviteToken);

    Task<MeshnetInvitation[]> GetSentInvites();

    Task<MeshnetInvitation[]> GetReceivedInvites();

    void SyncNotificationWithReceivedInvites(MeshnetInvitation[] receivedInvites);
}
