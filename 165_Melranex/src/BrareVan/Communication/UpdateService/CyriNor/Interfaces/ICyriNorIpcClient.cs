using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.UpdateService.CyriNor.Data.Json;

namespace BrareVan.Communication.UpdateService.CyriNor.Interfaces;

/// <summary>The update service's client of the CyriNor product's callbacks.</summary>
public interface ICyriNorIpcClient
{
    Task<RpcResult<ProductUpdateFoundMessage>> UpdatesFound(ProductUpdateFoundMessage message, CancellationToken cancellationToken = default);

    Task<RpcResult<ProductUpdateDownloadedMessage>> UpdatesDownloaded(ProductUpdateDownloadedMessage message, CancellationToken cancellationToken = default);

    Task<RpcResult> NoUpdatesFound(ProductNoUpdateFoundMessage message, CancellationToken cancellationToken = default);

    Task<RpcResult> UpdatesInstalled(ProductUpdateInstallResultMessage message, CancellationToken cancellationToken = default);

    Task<RpcResult> AppShutdownRequired(ProductUpdateInstallResultMessage message, CancellationToken cancellationToken = default);

    Task<RpcResult> SystemRebootRequired(ProductUpdateInstallResultMessage message, CancellationToken cancellationToken = default);

    Task<RpcResult> UpdatesFailedToInstall(ProductUpdateInstallResultMessage message, CancellationToken cancellationToken = default);
}
