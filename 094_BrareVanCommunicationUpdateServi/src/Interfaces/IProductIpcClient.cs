using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.UpdateService.Data.Json;

namespace BrareVan.Communication.UpdateService.Interfaces;

    /// <summary>
    ///     Defines methods for communications with update service from the product side.
    /// </summary>
    public interface IProductIpcClient
    {
        /// <summary>
        ///     Notify that updates were found.
        /// </summary>
        /// <param name="message">Data model containing for found updates.</param>
        /// <param name="cancellationToken">Token for cancelling the request.</param>
        /// <returns>Task representing the operation.</returns>
        Task<RpcResult<UpdateFoundMessage>> UpdatesFound(UpdateFoundMessage message,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Notify that updates were downloaded.
        /// </summary>
        /// <param name="message">Data model containing for found updates.</param>
        /// <param name="cancellationToken">Token for cancelling the request.</param>
        /// <returns>Task representing the operation.</returns>
        Task<RpcResult<UpdateDownloadedMessage>> UpdatesDownloaded(UpdateDownloadedMessage message,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Notify that no updates were found.
        /// </summary>
        /// <param name="cancellationToken">Token for cancelling the request.</param>
        /// <returns>Task representing the operation.</returns>
        Task<RpcResult> NoUpdatesFound(CancellationToken cancellationToken = default);

        /// <summary>
        ///     Notify that updates were successfully installed.
        /// </summary>
        /// <param name="message">Data model containing update info and installation result.</param>
        /// <param name="cancellationToken">Token for cancelling the request.</param>
        /// <returns>Task representing the operation.</returns>
        Task<RpcResult> UpdatesInstalled(UpdateInstallResultMessage message,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Notify that updates were installed and the application must be closed.
        /// </summary>
        /// <param name="message">Data model containing update info and installation result.</param>
        /// <param name="cancellationToken">Token for cancelling the request.</param>
        /// <returns>Task representing the operation.</returns>
        Task<RpcResult> AppShutdownRequired(UpdateInstallResultMessage message,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Notify that updates were installed and the host system must be rebooted.
        /// </summary>
        /// <param name="message">Data model containing update info and installation result.</param>
        /// <param name="cancellationToken">Token for cancelling the request.</param>
        /// <returns>Task representing the operation.</returns>
        Task<RpcResult> SystemRebootRequired(UpdateInstallResultMessage message,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Notify that update installation failed.
        /// </summary>
        /// <param name="message">Data model containing update info and installation result.</param>
        /// <param name="cancellationToken">Token for cancelling the request.</param>
        /// <returns>Task representing the operation.</returns>
        Task<RpcResult> UpdatesFailedToInstall(UpdateInstallResultMessage message,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Notify that updates failed to download.
        /// </summary>
        /// <param name="cancellationToken">Token for cancelling the request.</param>
        /// <returns>Task representing the operation.</returns>
        Task<RpcResult> UpdatesFailedToDownload(CancellationToken cancellationToken = default);
    }
