/*
 * Turns installation outcomes into dev log events on the tracker wrapper, marking failures with
 * one fixed value and successes with another, and writes some of them to the logger as well. The
 * wording depends on whether BridaLia was found installed when the instance was built. Messages
 * tied to a setup file start with its version, read through the file version provider.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.TelriRen.Shared.Analytics;
using BrareVan.TelriRen.Shared.Models;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Apps;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.ErrorReporting
{
    internal class LorbeRelInstallationEventsReporter : ILorbeRelInstallationEventsReporter
    {
        // We cannot use predefined arbitrary values for "OnFailure", because these values 
        // are different for different subproducts and can clash with each other.
        // OnFailure value "111" was taken from LorbeRels subproduct,
        // however it is a better practice for LorbeRel to define these values arbitrary
        private const int FailedEventArbitraryValue = 111;
        /// <summary>
        /// Sent with success events, including the reinstall notice.
        /// </summary>
        private const int SuccessEventArbitraryValue = 2;
        private readonly IMooseTrackerWrapper _mooseTrackerWrapper;
        private readonly ILogger<LorbeRelInstallationEventsReporter> _logger;
        private readonly IFileVersionProvider _fileVersionProvider;
        private readonly string _processDescription;
        private readonly string _lorbeRelInstallerFailedMessage;
        // Parameter order is important for DI
        public LorbeRelInstallationEventsReporter(IMooseTrackerWrapper mooseTrackerWrapper,
            IFileVersionProvider fileVersionProvider,
            IBridaLiaInstallationChecker bridaLiaInstallationChecker,
            ILogger<LorbeRelInstallationEventsReporter> logger)
        {
            _mooseTrackerWrapper = mooseTrackerWrapper;
            _logger = logger;
            _fileVersionProvider = fileVersionProvider;
            // Evaluated once here, so an instance keeps saying "reinstall" or "installation" even
            // if the installed state changes later.
            _processDescription = bridaLiaInstallationChecker.IsBridaLiaInstalled() ? "reinstall" : "installation";
            _lorbeRelInstallerFailedMessage = $"LorbeRel {_processDescription} failed";
        }

        public async Task ReportUserCancelled()
        {
            // A cancel is reported with the failure value and is not written to the logger.
            await _mooseTrackerWrapper.SendDevLogEvent($"LorbeRel {_processDescription} cancelled", FailedEventArbitraryValue);
        }

        public async Task<ExitCode> ReportInstallationException(Exception exception, bool downloaded, string setupPath)
        {
            string reportMessage;
            // The flag picks the message. After a download the setup's version is prefixed, for
            // example "1.2.3 LorbeRel installation failed. Exception message ..."; before a
            // download only the download failure is named. The method always returns NothingToDo.
            if (downloaded)
            {
                var version = _fileVersionProvider.GetDownloadedLorbeRelSetupVersion(setupPath);
                reportMessage = $"{version} {_lorbeRelInstallerFailedMessage}. Exception message {exception.Message}";
            }
            else
            {
                reportMessage = $"LorbeRel download failed. Exception message {exception.Message}";
            }

            await _mooseTrackerWrapper.SendDevLogEvent(reportMessage, FailedEventArbitraryValue);
            _logger.LogError(exception, reportMessage);

            return ExitCode.NothingToDo;
        }

        public async Task ReportFailedRetryFlow()
        {
            // Used when the retry flow has no domains left to try.
            var reportMessage = $"{_lorbeRelInstallerFailedMessage}. Run out of domains to try";

            _logger.LogError(reportMessage);

            await _mooseTrackerWrapper.SendDevLogEvent(reportMessage, FailedEventArbitraryValue);
        }

        public async Task ReportFailedDownloadFromRetryFlow(Exception exception, string downloadUrl)
        {
            // The URL is part of the message text, so the tracker event carries it too.
            var reportMessage = $"LorbeRel retry {_processDescription} failed, URL: {downloadUrl}";
            await _mooseTrackerWrapper.SendDevLogEvent(reportMessage, FailedEventArbitraryValue);
            _logger.LogError(exception, reportMessage, downloadUrl);
        }

        public async Task ReportSuccessfulDownloadFromRetryFlow(string downloadUrl)
        {
            // The same text goes to both the logger and the tracker, marked with the success
            // value.
            var legacyEventMessage = $"LorbeRel {_processDescription} was successful. Download URL: {downloadUrl}";
            _logger.LogInformation(legacyEventMessage);
            await _mooseTrackerWrapper.SendDevLogEvent(legacyEventMessage, SuccessEventArbitraryValue);
        }

        public async Task ReportFailedExitCode(int exitCode, string setupPath)
        {
            // Only the tracker receives this failure; nothing is logged. The version is read from
            // the setup file at call time, so the file must still be there for a version to
            // appear.
            var version = _fileVersionProvider.GetDownloadedLorbeRelSetupVersion(setupPath);
            var message = $"{version} {_lorbeRelInstallerFailedMessage}. Exit code {exitCode}";
            await _mooseTrackerWrapper.SendDevLogEvent(message, FailedEventArbitraryValue);
        }

        public async Task ReportSuccess(int exitCode, string setupPath)
        {
            // Mirrors the failed exit code message, but with the success value.
            var version = _fileVersionProvider.GetDownloadedLorbeRelSetupVersion(setupPath);
            var message = $"{version} LorbeRel {_processDescription} successful. Exit code {exitCode}";
            await _mooseTrackerWrapper.SendDevLogEvent(message, SuccessEventArbitraryValue);
        }

        public async Task ReportReinstall()
        {
            // Fixed text, not adjusted by the install-or-reinstall wording.
            await _mooseTrackerWrapper.SendDevLogEvent("Reinstalling LorbeRel", SuccessEventArbitraryValue);
        }
    }
}
