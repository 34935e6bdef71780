/*
 * Drives one product's update cycle inside the service. It asks the feed for an update, checks
 * each step with the product over its RPC session, then downloads, installs and reports the
 * result. Every check builds a fresh updater chain through the overridable factory methods from
 * the product's current fields, so changes from RegisterProduct or UpdateProductData apply from
 * the next check on. Whether a run is silent decides which of two notifiers talks to the product;
 * both share one session manager, so a failed call through either clears the session for both.
 * While a cycle is running, the busy flag makes a second RunUpdateCheck or RunOnStartupUpdate
 * return early.
 */
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.UpdateService.Data.Json;
using BrareVan.Validation.Certificates;
using BrareVan.Validation.FileSigning;
using BrareVan.Communication.UpdateService.Interfaces;
using System;
using System.Threading.Tasks;
using UpdaterWindowsService.Data;
using UpdaterWindowsService.Interfaces;
using UpdaterWindowsService.Interfaces.CrashReporting;
using UpdaterWindowsService.Interfaces.Data;
using UpdaterWindowsService.Interfaces.Internals;
using UpdaterWindowsService.Internals;
using UpdaterWindowsService.Internals.Message;
using UpdaterWindowsService.Managers.Models;
using UpdaterWindowsService.Web.Http;
using static Melranex.Logging.LogProvider;
using Melranex.Logging.Abstractions;
using BrareVan.Communication.Ipc.Annotations;
using System.Net.Http;
using Flare.Net;

namespace UpdaterWindowsService.Managers
{
    internal class ProductManager : IProductManager
    {
        private static readonly ILog Logger = GetCurrentClassLogger();

        private readonly ICrashReporter _crashReporter;
        private readonly CertificateInfo _certificateInfo;
        /// <summary>
        /// UpdateProductData replaces this object outright, while RegisterProduct changes it in
        /// place through Update.
        /// </summary>
        private IProduct _product;
        /// <summary>
        /// Set for the whole of an update cycle and cleared in that cycle's finally block; while it
        /// is set, new update requests return without doing anything.
        /// </summary>
        private bool _isBusy;
        /// <summary>
        /// The two notifiers differ only in interaction type, and GetProductNotifier picks one per
        /// call from the silent flag.
        /// </summary>
        private readonly IProductNotifier _silentInstallNotifier;
        private readonly IProductNotifier _interactiveInstallNotifier;
        /// <summary>
        /// Holds the product's current RPC session. Registration sets it; notifier failures, expiry
        /// and a missing pipe clear it.
        /// </summary>
        private readonly ISessionManager _sessionManager;

        /// <summary>
        /// The notifiers are built once here, around the given product and this manager's session
        /// manager.
        /// </summary>
        public ProductManager(IProduct product, CertificateInfo certificateInfo, ICrashReporter crashReporter)
        {
            _crashReporter = crashReporter;
            _product = product;
            _certificateInfo = certificateInfo;
            _sessionManager = new SessionManager();
            _interactiveInstallNotifier = new ProductNotifier(_product, InteractionType.Interactive, _sessionManager, crashReporter);
            _silentInstallNotifier = new ProductNotifier(_product, InteractionType.Silent, _sessionManager, crashReporter);
        }

        public IProduct Product => _product;

        /// <summary>
        /// Queries the feed through a fresh updater and turns a null release (nothing in the feed
        /// for the channel) into an Invalid error; exceptions from the feed are not caught on this
        /// path.
        /// </summary>
        public async Task<RpcResult<GetLatestReleaseResponse>> GetLatestRelease(string? updateChannel = null)
        {
            var releaseInfo = await SetupProductUpdater().GetLatestRelease(updateChannel);
            if (releaseInfo == null)
            {
                return RpcResult<GetLatestReleaseResponse>.Failure(ErrorCode.Invalid);
            }

            return RpcResult<GetLatestReleaseResponse>.Success(MessageFactory.GetLatestReleaseResponseMessage(releaseInfo));
        }

        /// <summary>
        /// Records the caller's session first. It then rebuilds a product from the message's name
        /// and channel, taking every other field from the current product, and applies it through
        /// Update only when Equals reports a difference. Any exception is logged, reported and
        /// turned into a ServerError result, but the session assignment has already happened.
        /// </summary>
        public Task<RpcResult> RegisterProduct(RpcSession session, ProductRegistrationMessageV3 message)
        {
            try
            {
                _sessionManager.ProductSession = session;
                IProduct product = GetProduct(
                    message.Name,
                    _product.InstallLocation,
                    _product.Version,
                    _product.FeedUri.ToString(),
                    message.Channel,
                    _product.PollInterval,
                    false,
                    false,
                    DateTime.MinValue.ToUniversalTime(),
                    _product.DownloadSavePath);

                if (!product.Equals(_product))
                {
                    _product.Update(product);
                }

                // Background update is applied separately and only when the message carries a
                // value, so an omitted field keeps the previous setting.
                if (message.BackgroundUpdate != null)
                {
                    _product.BackgroundUpdate = message.BackgroundUpdate.Value;
                }

                Logger.Debug("Product {Name} registered in ProductManager", message.Name);
                return Task.FromResult(RpcResult.Success());
            }
            catch (Exception e)
            {
                Logger.Error("Product {Name} failed to register in ProductManager: ", e, message.Name);
                _crashReporter.ReportException(e, message.Name);
                return Task.FromResult(RpcResult.Failure(ErrorCode.ServerError));
            }
        }

        /// <summary>
        /// Returns success at once when a cycle is already running, so callers cannot tell a
        /// skipped check from a completed one. Otherwise it checks the feed, drops the session if
        /// its pipe is gone, decides silence and runs the update flow; any exception becomes a
        /// ServerError result.
        /// </summary>
        public async Task<RpcResult> RunUpdateCheck(bool manuallyInitiated, string? updateChannel = null)
        {
            if (_isBusy)
            {
                return RpcResult.Success();
            }

            try
            {
                _isBusy = true;
                IProductUpdater updater = SetupProductUpdater();
                UpdateInfo? updateInfo = await updater.CheckForUpdates(updateChannel);

                // The pipe check comes after the feed check and before the silence decision, so a
                // product whose pipe has vanished is treated as having no session.
                if (_sessionManager.ProductSession != null && !CheckSessionPipeExistence())
                {
                    Logger.Debug("Session {Token} for {Name} pipe not found, invalidating session", _sessionManager.ProductSession.Token, _product.Name);
                    _sessionManager.ProductSession = null;
                }

                // Because && binds tighter than ||, this reads (forced, or background update, or
                // (not installed and no session)) and not manual. Example: not forced, background
                // update off, not installed, no session and an automatic check gives true. The
                // same case with manuallyInitiated true gives false, so a manual check always
                // talks to the product interactively.
                bool isSilent = (updateInfo?.Type == UpdateType.Forced || (_product.BackgroundUpdate || !_product.IsInstalled && _sessionManager.ProductSession == null)) && !manuallyInitiated;

                await RunUpdate(updater, updateInfo, manuallyInitiated, updateChannel, isSilent);

                return RpcResult.Success();
            }
            catch (Exception e)
            {
                Logger.Error("Failed to run update check for {productName}", e, _product.Name);
                _crashReporter.ReportException(e, _product.Name);

                return RpcResult.Failure(ErrorCode.ServerError);
            }
            finally
            {
                // This block is reached only after the busy check passed, so LastPollTime records
                // checks that actually ran, including failed ones.
                _isBusy = false;
                _product.LastPollTime = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Runs only for an installed product that asked to update on reboot. It uses the stored
        /// channel, forces silent mode and sends nothing when no update is found.
        /// </summary>
        public async Task RunOnStartupUpdate()
        {
            if (_isBusy || !_product.UpdateOnReboot || !_product.IsInstalled)
            {
                return;
            }

            try
            {
                _isBusy = true;
                IProductUpdater updater = SetupProductUpdater();
                UpdateInfo? updateInfo = await updater.CheckForUpdates(null);
                if (updateInfo == null)
                {
                    return;
                }

                await RunUpdate(updater, updateInfo, false, null, true);
            }
            catch (Exception e)
            {
                Logger.Error("Failed to run update for {productName}", e, _product.Name);
                _crashReporter.ReportException(e, _product.Name);
            }
            finally
            {
                _isBusy = false;
                // Cleared after RunUpdate whatever the outcome, including a postpone the product
                // requested during this very run.
                _product.UpdateOnReboot = false;
            }
        }

        public void SessionExpired(RpcSession session)
        {
            _sessionManager.SessionExpired(session);
        }

        public bool VerifySession(RpcSession newSession)
        {
            return _sessionManager.VerifyProductSession(newSession);
        }

        /// <summary>
        /// The new product is swapped in before the save is attempted, so a storage failure returns
        /// false but still leaves the new data in memory.
        /// </summary>
        public bool UpdateProductData(IProduct product, bool writeToRegistry)
        {
            _product = product;
            try
            {
                if (writeToRegistry)
                {
                    _product.SaveToStorage();
                }
            }
            catch (Exception e)
            {
                Logger.Error("Error while writing product {Name} data to the registry:", e, product.Name);
                _crashReporter.ReportException(e, product.Name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Overridable factory; RegisterProduct uses it to build the product it compares against
        /// the current one.
        /// </summary>
        protected virtual IProduct GetProduct(
            string name,
            string installLocation,
            Version version,
            string feedUrl,
            string channel,
            TimeSpan pollInterval,
            bool bgUpdate,
            bool updOnReboot,
            DateTime lastUpdateTime,
            string downloadSavePath)
        {
            return new Data.Product(
                name,
                installLocation,
                version,
                feedUrl,
                channel,
                pollInterval,
                bgUpdate,
                updOnReboot,
                lastUpdateTime,
                downloadSavePath);
        }

        /// <summary>
        /// This factory and the next three are called by SetupProductUpdater on every check; a
        /// subclass can override any of them to substitute a collaborator.
        /// </summary>
        protected virtual IFlareUpdater GetUpdater(string feedUrl, string productName, string downloadSavePath, HttpClient httpClient)
        {
            return new FlareUpdater(feedUrl, productName, downloadSavePath, httpClient);
        }

        protected virtual ICertificateVerificator GetCertificateVerificator()
        {
            return new FileCertificateVerificator(_certificateInfo);
        }

        protected virtual IInstaller GetProductInstaller(ICertificateVerificator certVerificator)
        {
            return new InstallerDispatcher(certVerificator);
        }

        protected virtual IProductUpdater GetProductUpdater(IFlareUpdater updater, IInstaller installer, string channel, string productName, Version version)
        {
            return new ProductUpdater(updater, installer, channel, productName, version, _certificateInfo, _crashReporter);
        }

        protected virtual IProductNotifier GetProductNotifier(bool isSilent)
        {
            return isSilent ?
                _silentInstallNotifier :
                _interactiveInstallNotifier;
        }

        /// <summary>
        /// The step order is fixed: ask whether to download, download unless the package is already
        /// present, ask whether to install, install, then report the exit code. The product can
        /// stop the flow at either question, and each stop returns quietly.
        /// </summary>
        private async Task RunUpdate(IProductUpdater productUpdater, UpdateInfo? updateInfo, bool manuallyInitiated, string updateChannel, bool isSilent)
        {
            if (updateInfo == null)
            {
                // When nothing is found, only manual or silent runs send NoUpdatesFound; an
                // automatic interactive check stays quiet.
                if (manuallyInitiated || isSilent)
                {
                    await GetProductNotifier(isSilent).NoUpdatesFound().ConfigureAwait(false);
                }

                return;
            }

            if (!await ContinueDownloading(updateInfo, isSilent))
            {
                return;
            }

            // A null here means the download threw or failed inside ProductUpdater, which has
            // already logged and reported it.
            updateInfo = await DownloadUpdatesIfNotReady(productUpdater, updateInfo, updateChannel);
            if (updateInfo == null)
            {
                await GetProductNotifier(isSilent).UpdatesFailedToDownload().ConfigureAwait(false);
                Logger.Error("Failed to download updates for {Name}: DownloadUpdates returned a null response", _product.Name);
                return;
            }

            if (!await ContinueInstalling(updateInfo, isSilent))
            {
                return;
            }

            InstallUpdatesResult installResult = await productUpdater.InstallUpdates(updateInfo);

            await HandleInstallResult(installResult, isSilent);
        }

        /// <summary>
        /// When the check result says the package is already downloaded, that result is reused as
        /// it is and no download runs.
        /// </summary>
        private async Task<UpdateInfo?> DownloadUpdatesIfNotReady(IProductUpdater productUpdater, UpdateInfo updateInfo, string? updateChannel)
        {
            if (updateInfo.UpdateDownloaded)
            {
                return updateInfo;
            }

            return await productUpdater.DownloadUpdates(updateChannel);
        }

        /// <summary>
        /// A null reply counts as a refusal; the notifier also returns null after a failed call.
        /// PostponeTillReboot flags the product so RunOnStartupUpdate picks it up, while Cancel and
        /// any unknown action just stop.
        /// </summary>
        private async Task<bool> ContinueDownloading(UpdateInfo updateInfo, bool isSilent)
        {
            UpdateFoundMessage? downloadAction = await GetProductNotifier(isSilent).UpdatesFound(updateInfo);
            if (downloadAction == null)
            {
                Logger.Info("{Name} returned a null response", _product.Name);
                return false;
            }

            switch (downloadAction.DownloadAction)
            {
                case global::BrareVan.Communication.UpdateService.Data.Enums.DownloadAction.Download:
                    return true;
                case global::BrareVan.Communication.UpdateService.Data.Enums.DownloadAction.PostponeTillReboot:
                    Logger.Info("{Name} requests the update to be installed on reboot", _product.Name);
                    _product.UpdateOnReboot = true;
                    return false;
                case global::BrareVan.Communication.UpdateService.Data.Enums.DownloadAction.Cancel:
                default:
                    Logger.Info("{Name} refused update at this time", _product.Name);
                    return false;
            }
        }

        /// <summary>
        /// The same decision as ContinueDownloading, asked once the package is on disk; postponing
        /// here also sets UpdateOnReboot.
        /// </summary>
        private async Task<bool> ContinueInstalling(UpdateInfo updateInfo, bool isSilent)
        {
            UpdateDownloadedMessage? updateReadyResponse = await GetProductNotifier(isSilent).UpdatesReady(updateInfo);
            if (updateReadyResponse == null)
            {
                Logger.Info("{Name} returned a null response", _product.Name);
                return false;
            }

            switch (updateReadyResponse.InstallAction)
            {
                case global::BrareVan.Communication.UpdateService.Data.Enums.InstallAction.Install:
                    return true;
                case global::BrareVan.Communication.UpdateService.Data.Enums.InstallAction.PostponeTillReboot:
                    Logger.Info("{Name} requests the update to be installed on reboot", _product.Name);
                    _product.UpdateOnReboot = true;
                    return false;
                case global::BrareVan.Communication.UpdateService.Data.Enums.InstallAction.Cancel:
                default:
                    Logger.Info("{Name} refused update at this time", _product.Name);
                    return false;
            }
        }

        /// <summary>
        /// Maps the installer's exit code onto one notification. The three reboot-related codes
        /// share one message, ProcessingComplete asks the app to shut down, Success reports
        /// completion, and any other code is reported as a failed install.
        /// </summary>
        private async Task HandleInstallResult(InstallUpdatesResult installResult, bool isSilent)
        {
            switch (installResult.ExitCode)
            {
                case (int)ExitCode.SuccessRebootRequired:
                case (int)ExitCode.SuccessAndRebootInitiated:
                case (int)ExitCode.SuccessRestartRequired:
                    Logger.Info("Installed update for {Name} requires a system reboot", _product.Name);
                    await GetProductNotifier(isSilent).SystemRebootRequired(installResult.UpdateInfo!, installResult.ExitCode);
                    break;
                case (int)ExitCode.ProcessingComplete:
                    Logger.Info("Installed update for {Name} requires app shutdown", _product.Name);
                    await GetProductNotifier(isSilent).AppShutdownRequired(installResult.UpdateInfo!);
                    break;
                case (int)ExitCode.Success:
                    Logger.Info("Update for {Name} installed successfully", _product.Name);
                    await GetProductNotifier(isSilent).UpdatesInstalled(installResult.UpdateInfo!, installResult.ExitCode);
                    break;
                default:
                    Logger.Error("{Name} update installation failed, exit code: {ExitCode}", _product.Name, installResult.ExitCode);
                    await GetProductNotifier(isSilent).UpdatesFailedToInstall(installResult.UpdateInfo!, installResult.ExitCode);
                    break;
            }
        }

        /// <summary>
        /// Builds a new updater chain on each call from the product's current fields and the shared
        /// HTTP client.
        /// </summary>
        private IProductUpdater SetupProductUpdater()
        {
            string updateChannel = _product.IsInstalled ? _product.Channel : "default";
            Version version = _product.IsInstalled ? _product.Version : Version.Parse("0.0.0.0");
            IFlareUpdater flareUpdater = GetUpdater(_product.FeedUri.ToString(), _product.Name, _product.DownloadSavePath, Http.Client);
            ICertificateVerificator certificateVerificator = GetCertificateVerificator();
            IInstaller installer = GetProductInstaller(certificateVerificator);

            return GetProductUpdater(flareUpdater, installer, updateChannel, _product.Name, version);
        }

        /// <summary>
        /// Asks whether the IPC endpoint derived from the session token still exists. Its only
        /// call, in RunUpdateCheck, happens with a session present. Any exception is logged,
        /// reported and read as a missing pipe, which makes RunUpdateCheck drop the session.
        /// </summary>
        protected virtual bool CheckSessionPipeExistence()
        {
            try
            {
                return BrareVan.Communication.Ipc.Annotations.Utilities.ChannelUtilities.Exists(
                    BrareVan.Communication.UpdateService.Utils.IpcTools.EndpointFromSession(
                        _sessionManager.ProductSession!.Token));
            }
            catch (Exception e)
            {
                Logger.Error("Error during session pipe check", e);
                _crashReporter.ReportException(e);
                return false;
            }
        }
    }
}
