using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.UpdateService.CyriNor.Data.Json;
using BrareVan.Communication.UpdateService.Data.Json;

namespace BrareVan.Communication.UpdateService.CyriNor.Interfaces;

/// <summary>CyriNor's client of the update service.</summary>
public interface ICyriNorUpdateServiceIpcClient
{
    Task<RpcSession?> GetSessionAsync();

    Task<RpcResult> InstallProduct(InstallProductMessage message, CancellationToken cancellationToken = default);

    Task<RpcResult> InstallExtension(InstallExtensionMessage message, CancellationToken cancellationToken = default);

    Task<RpcResult> RegisterMelranexCyriNor(CyriNorRegistrationMessage message, CancellationToken cancellationToken = default);

    Task<RpcResult> Heartbeat(SimpleProductRequestMessage message, CancellationToken cancellationToken = default);
}
