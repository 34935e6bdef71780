/*
 * Contract for controlling the local meshnet: enabling, setting up and disabling the mesh,
 * starting NAT, refreshing and cleaning up keys, reapplying permissions, reading state, and
 * listing logged-in Windows users.
 */
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.Infrastructure;

internal interface IMeshnetManager
{
    Task<MeshnetReturnStatus> Enable(bool needToDelayStartup);
    Task<bool> RefreshPrivateKey();
    Task<MeshnetReturnStatus> SetupMesh(MeshnetMap meshMap);
    Task<MeshnetReturnStatus> StartNat();
    Task<MeshnetReturnStatus> DisableMesh();
    Task<MeshnetState> GetMeshnetState(string triggerBy);
    Task<MeshnetReturnStatus> ReapplyPeersPermissions();
    Task<MeshnetReturnStatus> ReapplyRoutingPermissions();
    Task<MeshnetReturnStatus> AllowMelranexDropListenerPermissions();
    Task CleanupKeys();
    Task<string[]> GetWindowsLoggedInUsers();
}
