using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace LorbeRel.ServiceProxy.Meshnet;

public interface IMeshnetManagerTunnelGrpc
{
    Task EnableMeshnetLeakGuard();
    Task DisableAppliedRules();
    Task<byte[]> GetPrivateKey(int activeUserId);
    Task<MeshnetReturnStatus> EnableMeshnet(int activeUserId, string meshnetDeviceIP, bool needToDelayStartup, string currentWindowsUsers);
    Task<MeshnetReturnStatus> StartNat();
    Task<MeshnetReturnStatus> DisableMeshnet();
    Task<string> GetMachineUUID(MeshnetMachineUuidVersion version);
    Task<byte[]> GetMachineSecretKey();
    Task<string> GetSavedUniqueMachineIdentifier();
    Task SaveMachineUuid(MeshnetMachineUuidVersion version);
    Task<MeshnetState> GetMeshnetState();
    Task<string> GetPublicKey(int activeUserId);
    Task<MeshnetReturnStatus> ReapplyPeersPermissions(string[] allowIncomingConnections, string[] allowReceivingFiles);
    Task<MeshnetReturnStatus> ReapplyRoutingPermissions(string[] whiteList, string[] localNetworkAccessStrings);
    Task<MeshnetReturnStatus> AllowMelranexDropListenerPermissions();
    Task<MeshnetReturnStatus> Setup(MeshnetMap mapSettings, string[] dnsAddresses);
    Task<bool> ValidKeysExists(int userId);
    Task CleanupKeys();
    Task<string> GenerateKeys(int userId);
    Task<string[]> GetWindowsLoggedInUsers();
}
