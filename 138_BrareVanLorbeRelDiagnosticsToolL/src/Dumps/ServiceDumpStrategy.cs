/*
 * Captures a crash dump of a Windows service and compresses it. The service name is the exe name
 * without its extension, so MySvc.exe is controlled as service MySvc. After the LocalDumps
 * settings are written, starting the service and watching the dump folder run together. The wait
 * first follows the service process until it exits, then awaits the dump that the watch found. The
 * CancellationToken ends both the wait and the folder watch.
 */
using BrareVan.LorbeRel.DiagnosticsTool.Logic.Diagnostics;
using System;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Common.Concurrency;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.Dumps;

public class ServiceDumpStrategy
{
    private readonly DumpManager _dumpManager;
    private readonly DumpCompressionManager _compressor;
    private readonly ServiceStarter _serviceStarter;
    private readonly string _serviceExeName;
    private readonly string _dumpsFolder;
    private readonly ILogger<ServiceDumpStrategy> _logger;
    private readonly string _serviceName;

    public ServiceDumpStrategy(DumpManager dumpManager, DumpCompressionManager compressor, ServiceStarter serviceStarter,
        string serviceExeName, string dumpsFolder, ILogger<ServiceDumpStrategy> logger)
    {
        _dumpManager = dumpManager;
        _compressor = compressor;
        _serviceStarter = serviceStarter;
        _serviceExeName = serviceExeName;
        _dumpsFolder = dumpsFolder;
        _logger = logger;
        // Also used as the process name when ServiceStarter looks for the running process to
        // follow.
        _serviceName = Path.GetFileNameWithoutExtension(serviceExeName);
    }

    public async Task Execute(CancellationToken token)
    {
        EnableServiceDumps();
        // The dump file found by the crash watch is the one that gets compressed.
        var serviceDumpFile = await StartServiceAndWaitForCrash(token);
        await CompressDumpFile(serviceDumpFile, token);
    }

    private void EnableServiceDumps()
    {
        _logger.LogInformation("Waiting for service dump to be written");
        _dumpManager.EnableDumps(_serviceExeName, _dumpsFolder);
    }

    private async Task<string> StartServiceAndWaitForCrash(CancellationToken token)
    {
        _logger.LogInformation("Starting service");
        
        // A faulted start task, such as service not found, leaves the exit task cancelled, which
        // ends the wait and throws below.
        var serviceExit = _serviceStarter.StartAndWaitUntilExitAsync(_serviceName)
            .ContinueWith(_ =>
            {
                _logger.LogInformation("Service has exited");
            }, TaskContinuationOptions.OnlyOnRanToCompletion);
        // Started before the exit wait, so a dump created while the service is still running or
        // shutting down is not missed.
        var getDumpFile = _dumpManager.GetDumpFileAsync(_serviceExeName, _dumpsFolder, token);

        _logger.LogInformation("Waiting for action that invokes service crash, then service dump will be created");
        // Only the exit and the token race here. The dump itself is awaited afterwards and stays
        // pending until a matching file appears or the token cancels it.
        await Task.WhenAny(serviceExit, token.AsTask());
        token.ThrowIfCancellationRequested();
        await serviceExit;
        var dumpFile = await getDumpFile;
        _logger.LogInformation("Done writing service dump file");
        return dumpFile.Path;
    }

    private async Task CompressDumpFile(string dumpFile, CancellationToken token)
    {
        var outputFile = Path.ChangeExtension(dumpFile, "zip");
        await _compressor.CompressAsync(dumpFile, outputFile, token);
    }
}
