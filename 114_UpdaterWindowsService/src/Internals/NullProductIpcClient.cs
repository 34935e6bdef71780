/*
 * Implements the product IPC client with nothing behind it. Every notification returns a failed
 * result carrying ErrorCode.CommunicationError, and the message and cancellation token are
 * ignored. Callers therefore get the same outcome they would from a product they cannot reach.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.UpdateService.Data.Json;
using BrareVan.Communication.UpdateService.Interfaces;
using BrareVan.Communication.UpdateService.Utils;

namespace UpdaterWindowsService.Internals;

public class NullProductIpcClient : IProductIpcClient
{
    /// <summary>
    /// Calls that hand a message back use the generic RpcResult, and the rest use the plain form,
    /// but all of them fail the same way.
    /// </summary>
    public Task<RpcResult<UpdateFoundMessage>> UpdatesFound(UpdateFoundMessage message, CancellationToken cancellationToken = default)
        => RpcResult<UpdateFoundMessage>.Failure(ErrorCode.CommunicationError).AsTask();

    public Task<RpcResult<UpdateDownloadedMessage>> UpdatesDownloaded(UpdateDownloadedMessage message, CancellationToken cancellationToken = default)
        => RpcResult<UpdateDownloadedMessage>.Failure(ErrorCode.CommunicationError).AsTask();

    /// <summary>
    /// NoUpdatesFound and UpdatesFailedToDownload take only a token, which is also ignored.
    /// </summary>
    public Task<RpcResult> NoUpdatesFound(CancellationToken cancellationToken = default)
        => RpcResult.Failure(ErrorCode.CommunicationError).AsTask();

    public Task<RpcResult> UpdatesInstalled(UpdateInstallResultMessage message, CancellationToken cancellationToken = default)
        => RpcResult.Failure(ErrorCode.CommunicationError).AsTask();

    public Task<RpcResult> AppShutdownRequired(UpdateInstallResultMessage message, CancellationToken cancellationToken = default)
        => RpcResult.Failure(ErrorCode.CommunicationError).AsTask();

    public Task<RpcResult> SystemRebootRequired(UpdateInstallResultMessage message, CancellationToken cancellationToken = default)
        => RpcResult.Failure(ErrorCode.CommunicationError).AsTask();

    public Task<RpcResult> UpdatesFailedToInstall(UpdateInstallResultMessage message, CancellationToken cancellationToken = default)
        => RpcResult.Failure(ErrorCode.CommunicationError).AsTask();

    public Task<RpcResult> UpdatesFailedToDownload(CancellationToken cancellationToken = default)
        => RpcResult.Failure(ErrorCode.CommunicationError).AsTask();
}
