/*
 * Wraps the feed updater and the installer for one product, channel and current version, and turns
 * their calls into nullable results the manager can branch on. Each method uses the channel passed
 * in when there is one, otherwise the channel fixed at construction.
 */
using Flare.Net;
using BrareVan.Validation.Certificates;
using BrareVan.Validation.FileSigning;
using Melranex.Logging.Abstractions;
using System;
using System.Linq;
using System.Threading.Tasks;
using UpdaterWindowsService.Data;
using UpdaterWindowsService.Interfaces;
using UpdaterWindowsService.Interfaces.CrashReporting;
using UpdaterWindowsService.Interfaces.Internals;
using static Melranex.Logging.LogProvider;

namespace UpdaterWindowsService.Managers
{
    internal class ProductUpdater : IProductUpdater
    {
        private static readonly ILog Logger = GetCurrentClassLogger();

        private readonly IFlareUpdater _updater;
        private readonly IInstaller _installer;
        private readonly ICrashReporter _crashReporter;
        private readonly string _productName;
        private readonly Version _currentAppVersion;
        private readonly string _updateChannel;
        private readonly CertificateInfo _cert;

        public ProductUpdater(IFlareUpdater flareUpdater, IInstaller installer, string channel, string appName, Version currentAppVersion, CertificateInfo cert, ICrashReporter crashReporter)
        {
            Logger.Info("Initializing {name}.", GetType().Name);

            _updater = flareUpdater;
            _installer = installer;
            _updateChannel = channel;
            _productName = appName;
            _currentAppVersion = currentAppVersion;
            _cert = cert;
            _crashReporter = crashReporter;
        }

        public async Task<ReleaseInfo?> GetLatestRelease(string? updateChannel = null)
        {
            // Takes the first entry the feed returns for the channel, or null when there is none.
            // Unlike the other methods, this one does not catch exceptions.
            return (await _updater.GetReleasesAsync(updateChannel ?? _updateChannel)).FirstOrDefault();
        }

        public async Task<UpdateInfo?> CheckForUpdates(string? updateChannel = null)
        {
            try
            {
                Logger.Debug("Checking for {productName} updates", _productName);
                var updateInfo = await _updater.CheckForUpdateAsync(_currentAppVersion, updateChannel ?? _updateChannel);

                // No update and a failed check both come back as null, so callers cannot tell them
                // apart.
                if (!updateInfo.UpdateAvailable)
                {
                    Logger.Debug("No updates found. Snoozing.");
                    return null;
                }

                Logger.Info("New {productName} update found: {version}; current version: {currentAppVersion}", _productName, updateInfo.Version, _currentAppVersion);
                return updateInfo;
            }
            catch (Exception e)
            {
                Logger.Error("Error while running {productName} updates check:", e, _productName);
                _crashReporter.ReportException(e, _productName);
                return null;
            }
        }

        public async Task<UpdateInfo?> DownloadUpdates(string? updateChannel = null)
        {
            try
            {
                Logger.Debug("Downloading {productName} updates", _productName);
                // The certificate info goes to the feed updater together with the version and
                // channel. Any exception becomes a null result after it is logged and reported.
                var updateInfo = await _updater.DownloadUpdateAsync(_cert, _currentAppVersion, updateChannel ?? _updateChannel);
                Logger.Debug("{productName} update downloaded to {FilePath}", _productName, updateInfo.FilePath);

                return updateInfo;
            }
            catch (Exception e)
            {
                Logger.Error("Error while downloading {_productName} updates:", e, _productName);
                _crashReporter.ReportException(e, _productName);

                return null;
            }
        }

        /// <summary>
        /// Runs the installer synchronously on the calling thread and wraps the outcome in a
        /// completed task. Success here only means Install returned;
        /// ProductManager.HandleInstallResult interprets whatever exit code it gave.
        /// </summary>
        public Task<InstallUpdatesResult> InstallUpdates(UpdateInfo ui)
        {
            try
            {
                Logger.Info("Installing {productName} updates", _productName);
                int result = _installer.Install(ui.FilePath, _productName, ui.FileHash, true);
                Logger.Info("{productName} installer returned exit code {exitCode}", _productName, result);

                return Task.FromResult(InstallUpdatesResult.Success(ui, result));
            }
            catch (Exception e)
            {
                Logger.Error("Error while installing {productName} updates:", e, _productName);
                _crashReporter.ReportException(e, _productName);

                // An exception from Install becomes exit code -2, which then goes through the same
                // exit-code switch as a real installer result.
                return Task.FromResult(InstallUpdatesResult.Fail(-2));
            }
        }
    }
}
