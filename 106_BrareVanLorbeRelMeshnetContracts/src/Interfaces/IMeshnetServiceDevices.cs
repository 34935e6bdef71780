/*
 * Contract for device-level meshnet actions that take a whole MeshnetDevice rather than a peer
 * identifier string.
 */
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Interfaces
{
    public interface IMeshnetServiceDevices
    {
        Task<MeshnetDevice[]> Devices();

        /// <summary>
        /// Both lookups return a nullable device, so callers must handle a null result, unlike the
        /// non-nullable GetDeviceByIp on IMeshnetDeviceRepository.
        /// </summary>
        Task<MeshnetDevice?> GetDeviceByIp(string ip);

        Task<MeshnetDevice?> GetDeviceByHostName(string hostName);

        Task<MeshnetReturnStatus> PermissionIncomingConnection(MeshnetDevice meshnetDevice, bool allowIncomingConnection);

        Task<MeshnetReturnStatus> PermissionTrafficRouting(MeshnetDevice meshnetDevice, bool allowTrafficRouting);

        Task<MeshnetReturnStatus> PermissionLocalNetworkAccess(MeshnetDevice meshnetDevice, bool allowLocalNetworkAccess);

        Task<MeshnetReturnStatus> DeleteDevice(MeshnetDevice meshnetDevice);

        /// <summary>
        /// The matching repository method is PermissionPeerSendFiles, which takes a peer identifier
        /// instead of a device.
        /// </summary>
        Task<MeshnetReturnStatus> PermissionReceivingFiles(MeshnetDevice meshnetDevice, bool allowReceivingFiles);

        Task<MeshnetReturnStatus> PermissionAlwaysAcceptFiles(MeshnetDevice meshnetDevice, bool autoAccept);
    }
}
