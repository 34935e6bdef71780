/*
 * Opens a URL in a new Firefox window after three checks: the install path is found, the
 * executable exists there, and its file signature verifies. Each failed check returns false. A
 * missing path or a bad signature is crash-reported and logged, while a missing file only sends a
 * dev-log event. The launch counts as successful only when the process exits with code 0.
 */
using Microsoft.Extensions.Logging;
using BrareVan.TelriRen.Shared.Analytics;
using BrareVan.TelriRen.Shared.Browsing;
using BrareVan.TelriRen.Shared.CrashReporting;
using BrareVan.TelriRen.Shared.IO;
using BrareVan.TelriRen.Shared.Process;
using BrareVan.Validation.FileSigning;
using BrareVan.Validation.FileSigning.Enums;
using System;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Browser;

internal class FirefoxLauncher : IFirefoxLauncher
{
    private readonly IFileSigningValidator _fileSigningValidator;
    private readonly ICrashReporter _crashReporter;
    private readonly IProcessLauncher _processLauncher;
    private readonly ILogger<FirefoxLauncher> _logger;
    private readonly IFirefoxInformationProvider _firefoxInformationProvider;
    private readonly IMooseTrackerWrapper _mooseTrackerWrapper;
    private readonly IFileWrapper _fileWrapper;
    private const string NewWindowArg = "--new-window";

    public FirefoxLauncher(
        IFileSigningValidator fileSigningValidator,
        ICrashReporter crashReporter,
        IProcessLauncher processLauncher,
        ILogger<FirefoxLauncher> logger,
        IFirefoxInformationProvider firefoxInformationProvider,
        IMooseTrackerWrapper mooseTrackerWrapper,
        IFileWrapper fileWrapper)
    {
        _fileSigningValidator = fileSigningValidator;
        _crashReporter = crashReporter;
        _processLauncher = processLauncher;
        _logger = logger;
        _firefoxInformationProvider = firefoxInformationProvider;
        _mooseTrackerWrapper = mooseTrackerWrapper;
        _fileWrapper = fileWrapper;
    }

    public async Task<bool> OpenUrl(string url)
    {
        // firefoxExePath is used only when the lookup returns true.
        if (!_firefoxInformationProvider.GetFirefoxPath(out var firefoxExePath))
        {
            LogErrorAndReportException("Firefox path empty or null");

            return false;
        }

        if (!_fileWrapper.Exists(firefoxExePath))
        {
            await _mooseTrackerWrapper.SendDevLogEvent(
                "Firefox executable does not exist in detected path");

            return false;
        }

        var firefoxValidationResult = IsFirefoxExecutableValid(firefoxExePath);
        if (firefoxValidationResult != FileSignatureVerificationResult.Success)
        {
            LogErrorAndReportException($"Firefox validation failed. Verification result: {firefoxValidationResult}");

            return false;
        }

        return await TryLaunchProcess(firefoxExePath, NewWindowArg, url);
    }

    /// <summary>
    /// Sends the message wrapped in BrowserLaunchFailureException to the crash reporter, then
    /// writes it to the error log.
    /// </summary>
    private void LogErrorAndReportException(string message)
    {
        _crashReporter.SendException(new BrowserLaunchFailureException(message), true);
        _logger.LogError(message);
    }

    /// <summary>
    /// Returns the verification result itself rather than a bool; only Success lets OpenUrl
    /// continue.
    /// </summary>
    private FileSignatureVerificationResult IsFirefoxExecutableValid(string firefoxPath) =>
        _fileSigningValidator.VerifyFileSignature(firefoxPath);

    /// <summary>
    /// Joins the arguments with spaces, so --new-window and a URL become "--new-window
    /// &lt;url&gt;", waits for the process to exit, and crash-reports any non-zero exit code before
    /// returning false.
    /// </summary>
    private async Task<bool> TryLaunchProcess(string path, params string[] args)
    {
        var exitCode = await _processLauncher.LaunchAndWaitForExit(
            path,
            string.Join(" ", args));

        var success = exitCode == 0;

        if (!success)
        {
            var exception = new BrowserLaunchFailureException("Firefox process launch failed");
            _crashReporter.SendException(exception, true);
        }

        return success;
    }
}
