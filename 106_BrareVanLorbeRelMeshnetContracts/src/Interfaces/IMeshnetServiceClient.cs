/*
 * Contract for the lower-level meshnet client: enable and disable, keys, machine UUIDs, mesh
 * setup, and reapplying peer permissions passed as string arrays. Key and enable calls take an int
 * user id.
 */
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Interfaces
{
    public interface IMeshnetServiceClient
    {
        Task EnableMeshnetLeakGuard();

        /// <summary>
        /// Logged-in Windows users are passed here as one string, while GetWindowsLoggedInUsers
        /// returns them as a string array.
        /// </summary>
        Task<MeshnetReturnStatus> Enable(int activeUserId, string meshnetDeviceIp, bool needToDelayStartup, string currentWindowsUsers);

        Task<MeshnetReturnStatus> DisableMeshnet();

        Task<MeshnetReturnStatus> StartNat();

        Task<string> GetPublicKey(int activeUserId);

        Task<MeshnetReturnStatus> SetupMesh(MeshnetMap meshMap, string[] dnsAddresses);

        Task<MeshnetReturnStatus> ReapplyPeersPermissions(string[] allowIncomingConnections, string[] allowReceivingFiles);

        /// <summary>
        /// Both arguments are string arrays, like those of ReapplyPeersPermissions.
        /// </summary>
        Task<MeshnetReturnStatus> ReapplyRoutingPermissions(string[] whiteList, string[] localNetworkAccessIps);

        Task<MeshnetReturnStatus> AllowMelranexDropListenerPermissions();

        /// <summary>
        /// GetMachineUUID and SaveMachineUuid both take the version enum, V1 or V2.
        /// </summary>
        Task<string> GetMachineUUID(MeshnetMachineUuidVersion version);

        Task<byte[]> GetMachineSecretKey();

        Task CleanupKeys();

        Task<byte[]> GetPrivateKey(int activeUserId);

        Task SaveMachineUuid(MeshnetMachineUuidVersion version);

        Task<string> GetSavedUniqueMachineIdentifier();

        Task<MeshnetState> GetState();

        Task<MeshnetState> GetMeshnetStateAndNotify();

        Task<bool> ValidKeysExists(int userId);

        Task<string> GenerateKeys(int userId);

        Task<string[]> GetWindowsLoggedInUsers();
    }
}
