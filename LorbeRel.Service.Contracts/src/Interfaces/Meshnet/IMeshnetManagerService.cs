using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace LorbeRel.Service.Contracts.Interfaces.Meshnet;

public interface IMeshnetManagerService
{
    Action<MeshnetPeerStatusArgs> MeshnetPeerStatusChanged { get; set; }

    string MeshnetDeviceIP { get; }

    Task<string> GetPublicKey(int activeUserId);

    Task<string?> GenerateKeys(int userId);

    Task<string[]> GetWindowsLoggedInUsers();

    Task<byte[]> GetPrivateKey(int activeUserId);

    Task<MeshnetReturnStatus> EnableMeshnet(int activeUserId, string meshnetDeviceIP, bool needToDelayStartup, string currentWindowsUsers);

    Task<MeshnetReturnStatus> StartNat();

    Task<MeshnetReturnStatus> DisableMeshnet();

    Task<MeshnetReturnStatus> Setup(MeshnetMap mapSettings, string[] dnsAddresses);

    Task<MeshnetReturnStatus> ReapplyPeersPermissions(string[] allowIncomingConnections, string[] allowReceivingFiles);

    Task<MeshnetReturnStatus> ReapplyRoutingPermissions(string[] whiteListStr, string[] localNetworkAccessListStr);

    Task<MeshnetReturnStatus> AllowMelranexDropListenerPermissions();

    Task<MeshnetState> GetMeshnetState();

    Task<string> GetMachineUUID(MeshnetMachineUuidVersion version);

    Task<byte[]> GetMachineSecretKey();

    Task<string> GetSavedUniqueMachineIdentifier();

    Task SaveMachineUuid(MeshnetMachineUuidVersion version);

    Task CleanupKeys();

    Task DisableAppliedRules();

    Task<bool> ValidKeysExists(int userId);
}
