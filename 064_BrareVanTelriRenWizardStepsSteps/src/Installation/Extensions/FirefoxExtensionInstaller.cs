/*
 * Downloads an extension package and opens it in Firefox, with fallbacks for a refused save folder
 * and for a failed HTTP request. Install wraps the caller's progress so that download percentages
 * are scaled down before they are forwarded. It then starts the retry path with the current
 * directory as the save folder and the temp folder as its fallback. TryDownloadAndLaunchExtension
 * calls DownloadAndLaunchExtension and, depending on the exception type, retries with the fallback
 * folder or the fallback URI. It reports the error and returns false when no fallback remains. The
 * result is Success only when the launcher returns true.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.TelriRen.Shared.CrashReporting;
using BrareVan.TelriRen.Shared.Http;
using BrareVan.TelriRen.Shared.Models;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Browser;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Download;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Download.Requests;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Extensions;

internal class FirefoxExtensionInstaller : IFirefoxExtensionInstaller
{
    /// <summary>
    /// Scales download progress into the first three quarters of the caller's range, so a download
    /// at 100 is forwarded as 75.
    /// </summary>
    private const double InstallationCoefficient = 0.75;
    private readonly IProductDownloader _productDownloader;
    private readonly IFirefoxLauncher _firefoxLauncher;
    private readonly ICrashReporter _crashReporter;
    private readonly ILogger<IFirefoxExtensionInstaller> _logger;

    public FirefoxExtensionInstaller(IProductDownloader productDownloader, IFirefoxLauncher firefoxLauncher,
        ICrashReporter crashReporter, ILogger<IFirefoxExtensionInstaller> logger)
    {
        _productDownloader = productDownloader;
        _firefoxLauncher = firefoxLauncher;
        _crashReporter = crashReporter;
        _logger = logger;
    }

    public async Task<ExitCode> Install(ResourceUri uri, IProgress<int> progress,
        ResourceUri? fallbackUri = null)
    {
        int lastProgress = 0;
        var installationProgress = new Progress<int>();
        installationProgress.ProgressChanged += (_, value) =>
        {
            if (lastProgress == value)
            {
                return;
            }

            // For example, a reported 80 is forwarded as (int)(80 * 0.75) = 60.
            lastProgress = (int)(value * InstallationCoefficient);
            progress.Report(lastProgress);
        };

        return await TryDownloadAndLaunchExtension(uri, Directory.GetCurrentDirectory(), installationProgress,
            fallbackUri, Path.GetTempPath()) ? ExitCode.Success : ExitCode.GeneralError;
    }

    private async Task<bool> DownloadAndLaunchExtension(ResourceUri uri, string saveDirectory,
        Progress<int> progress)
    {
        var request = new DownloadRequestWithProgress(uri, saveDirectory, progress);
        // Download returns the saved file's path, which the launcher then opens. No cancellation
        // token is passed through, so the download cannot be cancelled here.
        string filePath = await _productDownloader.Download(request, System.Threading.CancellationToken.None);
        return await _firefoxLauncher.OpenUrl(filePath);
    }


    private async Task<bool> TryDownloadAndLaunchExtension(ResourceUri uri, string saveDirectory,
        Progress<int> progress, ResourceUri? fallbackUri = null, string? fallbackSaveDirectory = null)
    {
        try
        {
            return await DownloadAndLaunchExtension(uri, saveDirectory, progress);
        }
        catch (UnauthorizedAccessException e)
        {
            // The retry uses the fallback folder and passes no further folder fallback, so a
            // second access error ends the attempt. The fallback URI is still passed, so an HTTP
            // failure during the retry can still switch to it.
            if (fallbackSaveDirectory is null)
            {
                ReportException(e);
                return false;
            }

            return await TryDownloadAndLaunchExtension(uri, fallbackSaveDirectory, progress, fallbackUri);
        }
        catch (HttpRequestException e)
        {
            // The retry switches to the fallback URI. It keeps the folder fallback but drops the
            // URI fallback, so a second HTTP failure is reported and ends with false.
            if (fallbackUri is null)
            {
                ReportException(e);
                return false;
            }

            return await TryDownloadAndLaunchExtension(fallbackUri, saveDirectory, progress, null,
                fallbackSaveDirectory);
        }
        catch (Exception e)
        {
            ReportException(e);
            return false;
        }
    }

    private void ReportException(Exception e)
    {
        _crashReporter.SendException(e);
        _logger.LogError(e, "Firefox extension installer failed");
    }
}
