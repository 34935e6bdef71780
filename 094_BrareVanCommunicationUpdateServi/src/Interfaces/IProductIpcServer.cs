using System;
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.UpdateService.Data.Json;

namespace BrareVan.Communication.UpdateService.Interfaces;

    /// <summary>
    ///     Defines methods for communications with update service from the product side.
    /// </summary>
    public interface IProductIpcServer
    {
        /// <summary>
        ///     Event handler for the "updates found" notification.
        /// </summary>
        Func<UpdateFoundMessage, Task<RpcResult>>? OnUpdatesFound { get; set; }

        /// <summary>
        ///     Event handler for the "updates downloaded" notification.
        /// </summary>
        Func<UpdateDownloadedMessage, Task<RpcResult>>? OnUpdatesDownloaded { get; set; }

        /// <summary>
        ///     Event handler for the "no updates found" notification.
        /// </summary>
        Func<Task<RpcResult>>? OnNoUpdatesFound { get; set; }

        /// <summary>
        ///     Event handler for the "app shutdown required" notification.
        /// </summary>
        Func<UpdateInstallResultMessage, Task<RpcResult>>? OnAppShutdownRequired { get; set; }

        /// <summary>
        ///     Event handler for the "system reboot required" notification.
        /// </summary>
        Func<UpdateInstallResultMessage, Task<RpcResult>>? OnSystemRebootRequired { get; set; }

        /// <summary>
        ///     Event handler for the "updates installed" notification.
        /// </summary>
        Func<UpdateInstallResultMessage, Task<RpcResult>>? OnUpdatesInstalled { get; set; }

        /// <summary>
        ///     Event handler for the "updates failed to install" notification.
        /// </summary>
        Func<UpdateInstallResultMessage, Task<RpcResult>>? OnUpdatesFailedToInstall { get; set; }

        /// <summary>
        ///     Event handler for the "updates failed to download" notification.
        /// </summary>
        Func<Task<RpcResult>>? OnUpdatesFailedToDownload { get; set; }
    }
