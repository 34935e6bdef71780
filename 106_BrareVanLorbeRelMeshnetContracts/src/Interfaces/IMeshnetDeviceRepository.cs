/*
 * Contract for meshnet device and invite operations: listing, registering and deleting machines,
 * invites, per-peer permissions, renames, and IP lists of peers holding each permission. Results
 * come back in three shapes: Result wrappers, plain MeshnetReturnStatus values, or
 * MeshnetReturnStatusWithError for the invite, accept, reject and rename calls.
 */
using BrareVan.LorbeRel.Common.Results;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using System.Net;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Interfaces
{
    public interface IMeshnetDeviceRepository
    {
        /// <summary>
        /// fetchFromApi defaults to false for both device queries.
        /// </summary>
        Task<MeshnetDevice[]> GetDevices(bool fetchFromApi = false);

        Task<int> GetDevicesCount(bool fetchFromApi = false);

        Task<Result<MeshnetMachineInfo>> RegisterMachine();

        Task<Result> DeleteMachine(MeshnetDevice meshnetDevice);

        Task<Result<MeshnetMap>> GetMeshMap();

        /// <summary>
        /// Invite and accept take the same four permission flags in the same order, so swapping two
        /// bool arguments still compiles.
        /// </summary>
        Task<MeshnetReturnStatusWithError> InviteDevice(string email, bool allowIncomingConnection, bool allowTrafficRouting, bool allowPeerLocalNetworkAccess, bool allowPeerSendFiles);

        Task<MeshnetReturnStatusWithError> AcceptInvite(string inviteToken, bool allowIncomingConnection, bool allowTrafficRouting, bool allowPeerLocalNetworkAccess, bool allowPeerSendFiles);

        Task<MeshnetReturnStatus> CancelInvite(string inviteToken);

        Task<MeshnetReturnStatusWithError> RejectInvite(string inviteToken);

        Task<MeshnetReturnStatus> SendFileTransferNotification(string deviceIp, string fileNameTitle, int filesCount);

        /// <summary>
        /// Each permission setter identifies the peer by a string, while DeleteMachine takes a
        /// whole MeshnetDevice.
        /// </summary>
        Task<MeshnetReturnStatus> PermissionIncomingConnection(string peerIdentifier, bool allowIncomingConnection);

        Task<MeshnetReturnStatus> PermissionTrafficRouting(string peerIdentifier, bool allowTrafficRouting);

        Task<MeshnetReturnStatus> PermissionLocalNetworkAccess(string peerIdentifier, bool allowLocalNetworkAccess);

        Task<MeshnetReturnStatus> PermissionPeerSendFiles(string peerIdentifier, bool allowReceivingFiles);

        Task<MeshnetReturnStatus> PermissionAlwaysAcceptFiles(string peerIdentifier, bool autoAccept);

        Task<MeshnetReturnStatusWithError> RenamePeerMachine(string peerIdentifier, string nickname);

        Task<MeshnetReturnStatusWithError> RenameYourMachine(string nickname);

        Task<MeshnetInvitation[]> GetSentInvites();

        Task<MeshnetInvitation[]> GetReceivedInvites();

        void CleanCache();

        /// <summary>
        /// These four synchronous lists return IPAddress arrays, while the reapply methods of
        /// IMeshnetServiceClient take string arrays, so callers must convert between them.
        /// </summary>
        IPAddress[] PeersAllowingIncomingConnections();

        IPAddress[] PeersAllowingReceivingFiles();

        IPAddress[] AllowedPeersTrafficRouting();

        IPAddress[] AllowedPeersLocalNetworkAccess();

        MeshnetDevice GetDeviceByIp(string deviceIp);

        MeshnetDevice GetDeviceByMagicDNS(string magicDns);

        /// <summary>
        /// This is a synchronous property, unlike the async CurrentMeshUser on IMeshnetService.
        /// </summary>
        MeshnetUser CurrentMeshnetUser { get; }

        Task<Result> DisableMeshnetFeature();
    }
}
