/*
 * Substitutes for the product IPC client when nobody is to be notified. Every call only writes a
 * Debug log naming the method and returns an already completed successful result, so update code
 * can report each stage without checking whether a product is listening. None of the methods reads
 * its cancellation token.
 */
#nullable enable
using System.Threading;
using System.Threading.Tasks;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.UpdateService.Data.Json;
using BrareVan.Communication.UpdateService.Interfaces;
using BrareVan.Communication.UpdateService.Utils;

namespace UpdaterWindowsService.Internals.Ipc;

internal class EmptyProductIpcClient : IProductIpcClient
{
    private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();
    /// <summary>
    /// The {Name} placeholder receives the calling method's name, e.g. "Pretending to inform
    /// product about NoUpdatesFound".
    /// </summary>
    private const string Message = "Pretending to inform product about {Name}";

    public Task<RpcResult<UpdateFoundMessage>> UpdatesFound(UpdateFoundMessage message,
        CancellationToken cancellationToken = default)
    {
        _logger.Debug(Message, nameof(UpdatesFound));
        // The incoming message is returned unchanged as the success value.
        return RpcResult<UpdateFoundMessage>.Success(message)
            .AsTask();
    }

    public Task<RpcResult<UpdateDownloadedMessage>> UpdatesDownloaded(UpdateDownloadedMessage message,
        CancellationToken cancellationToken = default)
    {
        _logger.Debug(Message, nameof(UpdatesDownloaded));
        return RpcResult<UpdateDownloadedMessage>.Success(message)
            .AsTask();
    }

    public Task<RpcResult> NoUpdatesFound(CancellationToken cancellationToken = default)
    {
        _logger.Debug(Message, nameof(NoUpdatesFound));
        return RpcResult.Success().AsTask();
    }

    /// <summary>
    /// UpdatesInstalled and the other install-result notifications return a bare success, so their
    /// message argument is accepted but never inspected.
    /// </summary>
    public Task<RpcResult> UpdatesInstalled(UpdateInstallResultMessage message,
        CancellationToken cancellationToken = default)
    {
        _logger.Debug(Message, nameof(UpdatesInstalled));
        return RpcResult.Success().AsTask();
    }

    public Task<RpcResult> AppShutdownRequired(UpdateInstallResultMessage message,
        CancellationToken cancellationToken = default)
    {
        _logger.Debug(Message, nameof(AppShutdownRequired));
        return RpcResult.Success().AsTask();
    }

    public Task<RpcResult> SystemRebootRequired(UpdateInstallResultMessage message,
        CancellationToken cancellationToken = default)
    {
        _logger.Debug(Message, nameof(SystemRebootRequired));
        return RpcResult.Success().AsTask();
    }

    public Task<RpcResult> UpdatesFailedToInstall(UpdateInstallResultMessage message,
        CancellationToken cancellationToken = default)
    {
        _logger.Debug(Message, nameof(UpdatesFailedToInstall));
        return RpcResult.Success().AsTask();
    }

    /// <summary>
    /// Like NoUpdatesFound, this takes no message and just logs and succeeds.
    /// </summary>
    public Task<RpcResult> UpdatesFailedToDownload(CancellationToken cancellationToken = default)
    {
        _logger.Debug(Message, nameof(UpdatesFailedToDownload));
        return RpcResult.Success().AsTask();
    }
}
