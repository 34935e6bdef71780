/*
 * Shared logging helpers for tunnel DLL installers. Begin and state checks go to debug logs. A DLL
 * that had to be installed produces an info log and an analytics Error event. Exceptions are
 * logged as errors and sent to the crash reporter.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.InProcess;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.Common.Extensions;

namespace LorbeRel.Service.SelfHealing
{
    public class TunnelDllInstallerBase
    {
        private readonly ITelioAnalytics _telioAnalytics;
        private readonly ICrashReporter _crashReporter;
        private readonly ILogger _logger;

        public TunnelDllInstallerBase(
            ITelioAnalytics telioAnalytics,
            ICrashReporter crashReporter,
            ILogger logger)
        {
            _telioAnalytics = telioAnalytics;
            _crashReporter = crashReporter;
            _logger = logger;
        }

        internal void LogInstallBeginning(string dllName) => _logger.LogDebug("Checking Dll {dllName} if it is properly setup.", dllName);

        internal void LogInstallStateCheck(string dllName, bool fileExists, bool isCorrectFile)
            => _logger.LogDebug("Dll '{dllName}' exists: {fileExists}. Is identical: {isCorrectFile}", dllName, fileExists, isCorrectFile);

        /// <summary>
        /// An already installed DLL only produces a debug line. In every other case an analytics
        /// event of type Error is sent, even when the install succeeded, with the message text
        /// telling success from failure.
        /// </summary>
        internal void LogInstallResult(string dllName, bool wasInstalledAndCorrect, bool installResult)
        {
            if (wasInstalledAndCorrect)
            {
                _logger.LogDebug("Dll '{name}' was already installed.", dllName);
                return;
            }

            var message = installResult
                ? $"Installed from resources file '{dllName}'"
                : $"Failed to install from resources file '{dllName}'";

            _logger.LogInformation("Dll {dllName} was not installed, install result: {result}.", dllName, message);
            // The analytics task is not awaited here; SafeIgnore is given the logger, so this
            // method returns without waiting for the notification.
            _telioAnalytics.NotifyAsync(LiberationVpnAnalyticsEventType.Error, message).SafeIgnore(_logger);
        }

        /// <summary>
        /// Used from the installer's catch path, so each install exception is both logged and
        /// reported to the crash reporter.
        /// </summary>
        internal void LogInstallException(string dllName, System.Exception ex)
        {
            _logger.LogError(ex, "LoadLibrary. Failing install dll: '{dllName}'", dllName);
            _crashReporter.Report(ex);
        }
    }
}
