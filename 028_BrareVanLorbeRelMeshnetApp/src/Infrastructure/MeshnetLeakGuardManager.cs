using System.Threading.Tasks;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;

namespace BrareVan.LorbeRel.Meshnet.App.Infrastructure;

/// <summary>
/// Manages the system leak guard while VPN connection exist due to Meshnet. This feature is necessary to prevent leaks when both vpn connection and meshnet are ON.
/// </summary>
/// <param name="serviceClient">Meshnet service.</param>
internal class MeshnetLeakGuardManager(IMeshnetServiceClient serviceClient) : IMeshnetLeakGuardManager
{
    private readonly IMeshnetServiceClient _serviceClient = serviceClient;

    /// <summary>
    /// The leak guard is applied by the background service; this call only forwards the request and
    /// adds no state of its own.
    /// </summary>
    public Task EnableMeshnetLeakGuard()
    {
        return _serviceClient.EnableMeshnetLeakGuard();
    }
}
