/*
 * Launches a desktop app, waits for Windows Error Reporting to write its crash dump into a chosen
 * folder, then compresses that dump next to it. Execute runs three steps in order. First it writes
 * the LocalDumps settings for the exe, so a crash soon after launch is still captured. Then the
 * launch and the dump-folder watch run side by side, and finally the dump that was found is
 * compressed. A shared Canceller ties these steps together: any launch outcome other than
 * activating an already running instance cancels it, which ends the wait with an exception instead
 * of compressing.
 */
using BrareVan.LorbeRel.DiagnosticsTool.Logic.Diagnostics;
using BrareVan.LorbeRel.Common.Concurrency;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.Dumps;

public class AppDumpStrategy
{
    /// <summary>
    /// Holds only the file name, such as App.exe from a full path. It is both the registry subkey
    /// name and the prefix that a dump file name must start with.
    /// </summary>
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
        // The dump found while waiting for the crash is the one that gets compressed.
        var appDumpFile = await StartAppAndWaitForCrash(canceller);
        await CompressDumpFile(appDumpFile, canceller);
    }

    private void EnableAppDumps()
    {
        _logger.LogInformation("Waiting for app dump to be written");
        _dumpManager.EnableDumps(_appExeName, _dumpsFolder);
    }

    private async Task<string> StartAppAndWaitForCrash(Canceller canceller)
    {
        _logger.LogInformation("Starting app");

        var token = canceller.Token;
        // The continuation always runs. A launch that did not complete cancels the wait.
        var appExit = _appStarter.StartAndWaitUntilExitAsync(_appExeLocation)
            .ContinueWith(async task =>
            {
                if (!task.IsCompletedSuccessfully)
                {
                    _logger.LogInformation("Failed to start application. Dump not created");
                    canceller.Cancel();
                    return;
                }
                var result = await task;
                HandleAppExitResult(result, canceller);
            }, TaskContinuationOptions.None);

        _logger.LogInformation("Waiting for action that invokes app crash, then app dump will be created");
        var dumpFile = _dumpManager.GetDumpFileAsync(_appExeName, _dumpsFolder, token);
        // Completes once the dump has appeared and the exit result has been handled, or as soon as
        // the token fires. For an already running instance that was only activated, the exit side
        // finishes at once, so only the dump is awaited.
        await Task.WhenAny(
            Task.WhenAll(
                dumpFile,
                appExit),
            token.AsTask());
        // Turns a cancelled wait into an OperationCanceledException so nothing is compressed.
        token.ThrowIfCancellationRequested();
        _logger.LogInformation("Successfully written dump file");
        return (await dumpFile).Path;
    }

    private void HandleAppExitResult(AppStarterResult result, Canceller canceler)
    {
        // Exit codes outside these members fall through without logging or cancelling, so the wait
        // keeps going for a dump.
        switch (result.Code)
        {
            case AppExitCodes.Failed:
                _logger.LogInformation("Failed to start application. Dump not created");
                canceler.Cancel();
                break;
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

    private async Task CompressDumpFile(string dumpFile, Canceller canceler)
    {
        // Writes the archive beside the dump and changes only the extension, so
        // D:\Dumps\App.exe.1234.dmp becomes D:\Dumps\App.exe.1234.zip.
        var outputFile = Path.ChangeExtension(dumpFile, "zip");
        await _compressor.CompressAsync(dumpFile, outputFile, canceler.Token);
    }
}
