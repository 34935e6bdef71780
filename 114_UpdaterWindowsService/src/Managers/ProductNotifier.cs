/*
 * Sends each update-cycle event to a product over IPC, through a client built from the session
 * held in the shared session manager and from this notifier's interaction type. Each method logs,
 * builds a message where one is needed and calls the client. When the call reports failure it
 * resets the session, so later cycles see no session until the product registers again. No
 * exception leaves these methods: each one is logged and reported, and the two question methods
 * then return null, which ProductManager reads as a refusal. One-way notifications wait at most
 * Constants.IpcTimeout, while the two questions pass no cancellation token.
 */
using Flare.Net;
using Melranex.Logging.Abstractions;
using BrareVan.Communication.UpdateService.Data.Json;
using BrareVan.Communication.UpdateService.Interfaces;
using System;
using System.Threading;
using System.Threading.Tasks;
using UpdaterWindowsService.Data;
using UpdaterWindowsService.Interfaces;
using UpdaterWindowsService.Interfaces.CrashReporting;
using UpdaterWindowsService.Interfaces.Data;
using UpdaterWindowsService.Interfaces.Internals;
using UpdaterWindowsService.Internals;
using UpdaterWindowsService.Internals.Message;
using UpdaterWindowsService.Managers.Models;
using static Melranex.Logging.LogProvider;

namespace UpdaterWindowsService.Managers
{
    internal class ProductNotifier : IProductNotifier
    {
        private readonly ILog _logger = GetCurrentClassLogger();
        private readonly IProduct _product;
        /// <summary>
        /// Selects the client variant in GetProductClient; ProductManager creates one silent
        /// instance and one interactive instance.
        /// </summary>
        private readonly InteractionType _type;
        /// <summary>
        /// Shared with the other notifier and with ProductManager, so a reset here drops the
        /// session for all of them.
        /// </summary>
        private readonly ISessionManager _sessionManager;
        private readonly ICrashReporter _crashReporter;

        public ProductNotifier(IProduct product, InteractionType type, ISessionManager sessionManager, ICrashReporter crashReporter)
        {
            _product = product;
            _type = type;
            _sessionManager = sessionManager;
            _crashReporter = crashReporter;
        }

        public async Task NoUpdatesFound()
        {
            _logger.Debug("Firing NoUpdatesFound to {Name}", _product.Name);

            try
            {
                var client = GetProductClient();
                // The token cancels after Constants.IpcTimeout, and the using declaration disposes
                // the source once the method ends.
                using var cts = new CancellationTokenSource(Constants.IpcTimeout);
                if (!(await client.NoUpdatesFound(cts.Token).ConfigureAwait(false)).IsSuccess)
                {
                    // A failed result is taken as a lost connection to the product.
                    _sessionManager.ResetSession();
                }
            }
            catch (Exception e)
            {
                _logger.Error("Failed firing NoUpdatesFound to {productName}", e, _product.Name);
                _crashReporter.ReportException(e, _product.Name);
            }
        }

        public async Task AppShutdownRequired(UpdateInfo updateInfo)
        {
            _logger.Debug("Firing AppShutdownRequired to {Name}", _product.Name);

            try
            {
                var client = GetProductClient();
                // Sent with the success flag false and the ProcessingComplete code; this method
                // takes no exit code.
                UpdateInstallResultMessage message = MessageFactory.GetUpdateInstalledMessage(
                    updateInfo,
                    false,
                    (int)Interfaces.Internals.ExitCode.ProcessingComplete,
                    _sessionManager);

                using var cts = new CancellationTokenSource(Constants.IpcTimeout);
                if (!(await client.AppShutdownRequired(message, cts.Token).ConfigureAwait(false)).IsSuccess)
                {
                    _sessionManager.ResetSession();
                }
            }
            catch (Exception e)
            {
                _logger.Error("Failed firing AppShutdownRequired to {productName}", e, _product.Name);
                _crashReporter.ReportException(e, _product.Name);
            }
        }

        public async Task SystemRebootRequired(UpdateInfo updateInfo, int exitCode)
        {
            _logger.Debug("Firing SystemRebootRequired to {Name}", _product.Name);

            try
            {
                var client = GetProductClient();
                // Uses a separate message factory that carries the installer's own exit code, so
                // the product learns which reboot-related code it got.
                UpdateInstallResultMessage message = MessageFactory.GetUpdateCannotContinueUntilReboot(
                    updateInfo,
                    exitCode,
                    _sessionManager);

                using var cts = new CancellationTokenSource(Constants.IpcTimeout);
                if (!(await client.SystemRebootRequired(message, cts.Token).ConfigureAwait(false)).IsSuccess)
                {
                    _sessionManager.ResetSession();
                }
            }
            catch (Exception e)
            {
                _logger.Error("Failed firing SystemRebootRequired to {productName}", e, _product.Name);
                _crashReporter.ReportException(e, _product.Name);
            }
        }

        public async Task UpdatesInstalled(UpdateInfo updateInfo, int exitCode)
        {
            _logger.Debug("Firing UpdatesInstalled to {Name}", _product.Name);

            try
            {
                var client = GetProductClient();
                // The success flag is true only for the Success code, which is the only code
                // ProductManager passes to this method.
                UpdateInstallResultMessage message = MessageFactory.GetUpdateInstalledMessage(
                    updateInfo,
                    exitCode == (int)Interfaces.Internals.ExitCode.Success,
                    exitCode,
                    _sessionManager);

                using var cts = new CancellationTokenSource(Constants.IpcTimeout);
                if (!(await client.UpdatesInstalled(message, cts.Token).ConfigureAwait(false)).IsSuccess)
                {
                    _sessionManager.ResetSession();
                }
            }
            catch (Exception e)
            {
                _logger.Error("Failed firing UpdatesInstalled to {productName}", e, _product.Name);
                _crashReporter.ReportException(e, _product.Name);
            }
        }

        public async Task UpdatesFailedToInstall(UpdateInfo updateInfo, int exitCode)
        {
            _logger.Debug("Firing {EventName} to {Name}", nameof(UpdatesFailedToInstall), _product.Name);

            try
            {
                var client = GetProductClient();
                // The message has the same shape as in UpdatesInstalled. ProductManager sends only
                // non-Success codes here, so the flag comes out false.
                UpdateInstallResultMessage message = MessageFactory.GetUpdateInstalledMessage(
                    updateInfo,
                    exitCode == (int)Interfaces.Internals.ExitCode.Success,
                    exitCode,
                    _sessionManager);

                using var cts = new CancellationTokenSource(Constants.IpcTimeout);
                if (!(await client.UpdatesFailedToInstall(message, cts.Token)).IsSuccess)
                {
                    _sessionManager.ResetSession();
                }
            }
            catch (Exception e)
            {
                _logger.Error("Failed firing {updatesFailedToInstall} to {productName}", e, nameof(this.UpdatesFailedToInstall), _product.Name);
                _crashReporter.ReportException(e, _product.Name);
            }
        }

        public async Task UpdatesFailedToDownload()
        {
            _logger.Debug("Firing {EventName} to {Name}", nameof(this.UpdatesFailedToDownload), _product.Name);

            try
            {
                var client = GetProductClient();
                using var cts = new CancellationTokenSource(Constants.IpcTimeout);
                if (!(await client.UpdatesFailedToDownload(cts.Token).ConfigureAwait(false)).IsSuccess)
                {
                    _sessionManager.ResetSession();
                }
            }
            catch (Exception e)
            {
                _logger.Error("Failed firing {updatesFailedToDownload} to {productName}", e, nameof(this.UpdatesFailedToDownload), _product.Name);
                _crashReporter.ReportException(e, _product.Name);
            }
        }

        /// <summary>
        /// Asks the product whether to download, and the reply's Value carries its choice. The call
        /// uses the default token, so it has no timeout, and Value is returned even when IsSuccess
        /// is false.
        /// </summary>
        public async Task<UpdateFoundMessage?> UpdatesFound(UpdateInfo ui)
        {
            _logger.Debug("Firing UpdatesFound to {Name}", _product.Name);

            try
            {
                var client = GetProductClient();
                var message = MessageFactory.GetUpdateFoundMessage(ui, _sessionManager);
                var resp = await client.UpdatesFound(message, default);
                // A missing reply resets the session just as a failed one does.
                if (resp == null || !resp.IsSuccess)
                {
                    _sessionManager.ResetSession();
                }

                return resp?.Value;
            }
            catch (Exception e)
            {
                _logger.Error("Failed firing UpdatesFound to {productName}", e, _product.Name);
                _crashReporter.ReportException(e, _product.Name);
                return null;
            }
        }

        /// <summary>
        /// Asks the product whether to install the downloaded package, through the client's
        /// UpdatesDownloaded call; failures and replies are handled as in UpdatesFound.
        /// </summary>
        public async Task<UpdateDownloadedMessage?> UpdatesReady(UpdateInfo ui)
        {
            _logger.Debug("Firing UpdatesDownloaded to {Name}", _product.Name);

            try
            {
                var client = GetProductClient();
                var message = MessageFactory.GetUpdateReadyMessage(ui, _sessionManager);
                var resp = await client.UpdatesDownloaded(message, default);
                if (resp == null || !resp.IsSuccess)
                {
                    _sessionManager.ResetSession();
                }

                return resp?.Value;
            }
            catch (Exception e)
            {
                _logger.Error("Failed firing UpdatesReady to {productName}", e, _product.Name);
                _crashReporter.ReportException(e, _product.Name);
                return null;
            }
        }

        /// <summary>
        /// Creates a new client on each call from the current session; the null-forgiving operator
        /// assumes a session is set.
        /// </summary>
        protected virtual IProductIpcClient GetProductClient()
        {
            return Internals.Ipc.ProductIpcClientFactory.Create(_sessionManager.ProductSession!, _type);
        }
    }
}
