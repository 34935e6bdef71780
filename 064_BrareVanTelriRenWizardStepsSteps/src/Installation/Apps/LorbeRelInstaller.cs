/*
 * Installs the VPN component and records one result for it, with exit code, elapsed time, download
 * address and a reinstall flag. InstallAsync drives the flow, and InstallLorbeRel downloads and
 * then silently runs the setup program, turning every failure into ExitCode.Failed. DownloadSetup
 * tries the default address once and then hands over to RetryDownloadWithNudler, which walks
 * provider addresses until one works or none remain. Download progress fills the first half of the
 * bar and fake install progress fills the rest. On cancellation a completed install is uninstalled
 * and the process exits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.TelriRen.Shared.Extensions;
using BrareVan.TelriRen.Shared.Models;
using BrareVan.TelriRen.Shared.Process;
using BrareVan.TelriRen.Shared.States;
using BrareVan.TelriRen.Shared.Translations;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Download;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Download.Requests;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.ErrorReporting;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.InstallationHandling;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Apps;

internal class LorbeRelInstaller : ILorbeRelInstaller
{
    /// <summary>
    /// Scales download percentages into the first half of the overall bar: 80% downloaded is
    /// reported as 40.
    /// </summary>
    private const double InstallationCoefficient = 0.5;
    private const int AlreadyInstalledDuration = 0;
    private readonly IProductDownloader _productDownloader;
    private readonly IProcessLauncher _processLauncher;
    private readonly IMediator _mediator;
    private readonly IBridaLiaInstallationChecker _bridaLiaInstallationChecker;
    private readonly IProgressFaker _progressFaker;
    private readonly IInstallationResult _installationResult;
    private readonly ILogger<LorbeRelInstaller> _logger;
    /// <summary>
    /// One stopwatch times the whole component and is handed to both pausables, and every recorded
    /// duration is read from it.
    /// </summary>
    private readonly Stopwatch _stopwatch;
    private readonly IInstallationCancellationState _cancellationState;
    private readonly Pausable _downloadPausable;
    private readonly IProductUninstaller _productUninstaller;
    private readonly IVpnDownloadUrlProvider _urlProvider;
    /// <summary>
    /// Its token is passed to every download attempt, default and retry.
    /// </summary>
    private readonly CancellationTokenSource _cancellationTokenSource = new();
    private readonly ILorbeRelInstallationEventsReporter _lorbeRelInstallationEventsReporter;
    public Pausable InstallationPausable { get; }
    /// <summary>
    /// Stays empty unless a download succeeds, so a failed download records an empty address in the
    /// result.
    /// </summary>
    private string _successfulDownloadUrl = string.Empty;
    public LorbeRelInstaller(
        IProductDownloader productDownloader,
        IProcessLauncher processLauncher,
        IMediator mediator,
        ILogger<LorbeRelInstaller> logger,
        IBridaLiaInstallationChecker bridaLiaInstallationChecker,
        IProgressFaker progressFaker,
        IInstallationCancellationState cancellationState,
        IProductUninstaller productUninstaller,
        IInstallationResult installationResult,
        IVpnDownloadUrlProvider urlProvider,
        ILorbeRelInstallationEventsReporter lorbeRelInstallationEventsReporter)
    {
        _productDownloader = productDownloader;
        _processLauncher = processLauncher;
        _mediator = mediator;
        _bridaLiaInstallationChecker = bridaLiaInstallationChecker;
        _progressFaker = progressFaker;
        _logger = logger;
        _cancellationState = cancellationState;
        _productUninstaller = productUninstaller;
        _installationResult = installationResult;
        _urlProvider = urlProvider;
        _lorbeRelInstallationEventsReporter = lorbeRelInstallationEventsReporter;
        _stopwatch = new();
        _downloadPausable = new(_stopwatch);
        InstallationPausable = new(_stopwatch);
    }

    /// <summary>
    /// Records a Cancelled result for the VPN with the time elapsed so far; the reinstall flag is
    /// always false here.
    /// </summary>
    public void AddCancelledResult()
    {
        _stopwatch.Stop();

        _installationResult.Add(
            InstallationComponent.Vpn,
            new(ExitCode.Cancelled, _stopwatch.NonZeroMilliseconds(), string.Empty, false));
    }

    public async Task InstallAsync(IProgress<int> progress)
    {
        // Timing starts before the reinstall check, so the recorded duration covers the whole
        // attempt.
        _stopwatch.Start();
        var isReinstall = _bridaLiaInstallationChecker.IsBridaLiaInstalled();
        if (isReinstall)
        {
            _logger.LogInformation("Reinstalling LorbeRel");
            await _lorbeRelInstallationEventsReporter.ReportReinstall();
        }

        var exitCode = await InstallLorbeRel(progress);

        // The cancel flag is read only after the installation pausable's wait completes.
        await InstallationPausable.Wait();
        if (_cancellationState.IsInstallationCancelled)
        {
            _stopwatch.Stop();
            _installationResult.Add(
                InstallationComponent.Vpn,
                new(ExitCode.Cancelled, _stopwatch.NonZeroMilliseconds(), string.Empty, isReinstall));

            // Only a successful install is uninstalled; a failed install is left as it is.
            if (exitCode == ExitCode.Success)
            {
                _logger.LogInformation("Rollbacking LorbeRel");
                await _productUninstaller.UninstallLorbeRel();
            }

            await _lorbeRelInstallationEventsReporter.ReportUserCancelled();
            // The process ends here, so after a cancellation the normal result and the final 100%
            // report below never run.
            Environment.Exit(0);
        }

        _stopwatch.Stop();
        _installationResult.Add(
            InstallationComponent.Vpn,
            new(exitCode, _stopwatch.NonZeroMilliseconds(), _successfulDownloadUrl, isReinstall));

        // The bar is set to full whether the install succeeded or failed.
        progress.Report(100);
    }

    /// <summary>
    /// Returns Success only when the installer exits with 0; a non-zero exit code or any exception,
    /// including a failed retry flow, becomes Failed, each reported with the setup path.
    /// </summary>
    private async Task<ExitCode> InstallLorbeRel(IProgress<int> progress)
    {
        var lastProgress = 0;
        var downloaded = false;
        var savePath = string.Empty;
        var downloadProgress = new Progress<int>();
        downloadProgress.ProgressChanged += async (_, value) =>
        {
            // Skips a value equal to the last one reported; before the download finishes values
            // are halved, afterwards fake install progress passes through unchanged.
            if (lastProgress == value) return;
            lastProgress = downloaded ? value : (int)(value * InstallationCoefficient);
            progress.Report(lastProgress);
        };

        try
        {
            savePath = await DownloadSetup(downloadProgress);
            // Set before the install phase, so later progress is no longer halved and the
            // exception report knows the download finished.
            downloaded = true;
            await _mediator.Publish(
                new ProductInstallationStateChanged(TranslationKeys.StatusVpnInstall, Product.Vpn),
                CancellationToken.None);

            // The installer task is started first so the fake progress runs while the setup
            // program is working.
            var installationTask = _processLauncher.LaunchWithValidation(savePath, "/SILENT /VERYSILENT /NORESTART");
            _progressFaker.PausableFakeInstallProgress(downloadProgress, 50, InstallationPausable);
            var exitCode = await installationTask;
            _logger.LogInformation("LorbeRel installation exit code {ExitCode}", exitCode);

            if (exitCode == 0)
            {
                await _lorbeRelInstallationEventsReporter.ReportSuccess(exitCode, savePath);
                return ExitCode.Success;
            }

            await _lorbeRelInstallationEventsReporter.ReportFailedExitCode(exitCode, savePath);
            return ExitCode.Failed;
        }
        catch (Exception e)
        {
            // savePath is still empty here if the download itself failed.
            await _lorbeRelInstallationEventsReporter.ReportInstallationException(e, downloaded, savePath);
            return ExitCode.Failed;
        }
    }

    /// <summary>
    /// Downloads into the current working directory from the default address; an exception of any
    /// type switches to the retry flow.
    /// </summary>
    private async Task<string> DownloadSetup(Progress<int> downloadProgress)
    {
        var currentDir = Directory.GetCurrentDirectory();
        var defaultDownloadUrl = _urlProvider.GetDefaultDownloadUrl();

        try
        {
            var savePath = await _productDownloader.Download(
            new PausableDownloadRequestWithProgress(
                    DownloadUri: defaultDownloadUrl,
                    SaveDirectory: currentDir,
                    Pausable: _downloadPausable,
                    Progress: downloadProgress),
                _cancellationTokenSource.Token);

            _successfulDownloadUrl = defaultDownloadUrl.ToUri().ToString();
            return savePath;
        }
        catch
        {
            _logger.LogWarning($"Starting retry flow for LorbeRel download");
            return await RetryDownloadWithNudler(downloadProgress);
        }
    }

    /// <summary>
    /// Asks the provider for one address per pass and returns the first that downloads; each failed
    /// address is reported and the loop goes on, so it ends only with a saved path or the throw
    /// below.
    /// </summary>
    private async Task<string> RetryDownloadWithNudler(Progress<int> downloadProgress)
    {
        var currentDir = Directory.GetCurrentDirectory();
        while (true)
        {
            var downloadUrl = _urlProvider.GetRetryUrl();

            if (downloadUrl is null)
            {
                await _lorbeRelInstallationEventsReporter.ReportFailedRetryFlow();
                // Thrown after all retry addresses are exhausted; InstallLorbeRel catches it.
                throw new RetryFlowFailedException();
            }

            try
            {
                // The doubled braces leave a literal {downloadUrl} placeholder in the interpolated
                // string, which the logger fills from the argument.
                _logger.LogInformation($"Retrying to download with {{downloadUrl}} URL", downloadUrl.ToUri());

                var savePath = await _productDownloader.Download(
                    new PausableDownloadRequestWithProgress(
                        DownloadUri: downloadUrl,
                        SaveDirectory: currentDir,
                        Pausable: _downloadPausable,
                        Progress: downloadProgress),
                    _cancellationTokenSource.Token);

                _successfulDownloadUrl = downloadUrl.ToUri().ToString();

                await _lorbeRelInstallationEventsReporter.ReportSuccessfulDownloadFromRetryFlow(downloadUrl.ToUri().ToString());

                return savePath;
            }
            catch (Exception ex)
            {
                await _lorbeRelInstallationEventsReporter.ReportFailedDownloadFromRetryFlow(ex, downloadUrl.ToUri().ToString());
            }
        }
    }
}
