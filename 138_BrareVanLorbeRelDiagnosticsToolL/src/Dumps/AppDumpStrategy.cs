using BrareVan.LorbeRel.DiagnosticsTool.Logic.Diagnostics;
using BrareVan.LorbeRel.Common.Concurrency;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.Dumps;

/// <summary>
/// Enables crash dumps for the app, launches it, waits for its dump, then compresses that dump next
/// to the original.
/// </summary>
public class AppDumpStrategy
{
    private readonly string _appExeName;
    private readonly DumpManager _dumpManager;
    private readonly DumpCompressionManager _compressor;
    private readonly AppStarter _appStarter;
    private readonly string _dumpsFolder;
    private readonly string _appExeLocation;
    private readonly ILogger<AppDumpStrategy> _logger;

    public AppDumpStrategy(DumpManager dumpManager, DumpCompressionManager compressor, AppStarter appStarter,
        string dumpsFolder, string appExeLocation, ILogger<AppDumpStrategy> logger)
    {
        _appExeName = Path.GetFileName(appExeLocation);
        _dumpManager = dumpManager;
        _compressor = compressor;
        _appStarter = appStarter;
        _dumpsFolder = dumpsFolder;
        _appExeLocation = appExeLocation;
        _logger = logger;
    }

    public async Task Execute(Canceller canceller)
    {
        EnableAppDumps();
        // Both waits return the same new-file event. If the second watcher starts only after the
        // first dump appeared, it waits for a further dump.
        await StartAppAndWaitForCrash(canceller);
        var appDumpFile = await GetAppDumpFile(canceller);
        await CompressDumpFile(appDumpFile, canceller);
    }

    private void EnableAppDumps()
    {
        _logger.LogInformation("Waiting for app dump to be written");
        _dumpManager.EnableDumps(_appExeName, _dumpsFolder);
    }

    private async Task StartAppAndWaitForCrash(Canceller canceller)
    {
        _logger.LogInformation("Starting app");

        // The continuation runs only if the start task completed. A faulted launch never cancels
        // here, so the wait relies on the token.
        var appExit = _appStarter.StartAndWaitUntilExitAsync(_appExeLocation)
            .ContinueWith(async task =>
            {
                var result = await task;
                HandleAppExitResult(result, canceller);
            }, TaskContinuationOptions.OnlyOnRanToCompletion);

        _logger.LogInformation("Waiting for action that invokes app crash, then app dump will be created");
        // Returns when both the dump and the app exit are done, or on cancellation. Cancellation
        // then throws at the next line instead of going on to compress.
        await Task.WhenAny(
            Task.WhenAll(
                _dumpManager.GetDumpFileAsync(_appExeName, _dumpsFolder, canceller.Token),
                appExit),
            canceller.Token.AsTask());
        canceller.Token.ThrowIfCancellationRequested();
        _logger.LogInformation("Successfully written dump file");
    }

    private void HandleAppExitResult(AppStarterResult result, Canceller canceler)
    {
        switch (result.Code)
        {
            case AppExitCodes.Failed:
                _logger.LogInformation("Failed to start application. Dump not created");
                canceler.Cancel();
                break;
            // An existing instance was activated, so the crash may still come from that running
            // instance and the wait continues.
            case AppExitCodes.ActivatedAndExited:
                _logger.LogInformation("Application already running - application window activated");
                // ignored as this is valid flow, if application is already active we want to continue
                break;
            case AppExitCodes.Exited:
                _logger.LogInformation("App has exited normally. Dump not created");
                canceler.Cancel();
                break;
            case AppExitCodes.UnexpectedExit:
                _logger.LogInformation("App terminated unexpectedly. Dump not created");
                canceler.Cancel();
                break;
        }
    }

    private async Task<string> GetAppDumpFile(Canceller canceler)
    {
        var dumpFile = await _dumpManager.GetDumpFileAsync(_appExeName, _dumpsFolder, canceler.Token);
        return dumpFile.Path;
    }

    private async Task CompressDumpFile(string dumpFile, Canceller canceler)
    {
        var outputFile = Path.ChangeExtension(dumpFile, "zip");
        await _compressor.CompressAsync(dumpFile, outputFile, canceler.Token);
    }
}
