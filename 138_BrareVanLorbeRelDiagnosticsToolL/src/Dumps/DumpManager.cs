/*
 * Turns on crash dumps for an exe and finds the dump file written for it. EnableDumps rewrites the
 * registry only when the stored folder differs. GetDumpFileAsync creates the folder before
 * watching, because the watcher needs a folder that exists.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.Dumps;

public class DumpManager
{
    private readonly DirectoryWatcher _watcher;
    private readonly DumpRegistry _dumpRegistry;
    private readonly ILogger<DumpManager> _logger;

    public DumpManager(DirectoryWatcher watcher, DumpRegistry dumpRegistry, ILogger<DumpManager> logger)
    {
        _watcher = watcher;
        _dumpRegistry = dumpRegistry;
        _logger = logger;
    }

    public async Task<FileResult> GetDumpFileAsync(string exeName, string dumpsDirectory, CancellationToken token)
    {
        _watcher.EnsureDirectoryExist(dumpsDirectory);
        // The prefix test ignores case but the .dmp suffix test does not. For App.exe,
        // App.exe.1234.dmp matches but App.exe.1234.DMP does not.
        var file = await _watcher.WatchUntilFileCreated(
            dumpsDirectory,
            f => f.StartsWith(exeName, StringComparison.OrdinalIgnoreCase) && f.EndsWith(".dmp"),
            token);
        
        _logger.LogInformation("Dump file is being written to {resultPath}", file.Path);
        return file;
    }

    public void EnableDumps(string exeName, string dumpsDirectory)
    {
        if (_dumpRegistry.IsDumpsEnabled(exeName, dumpsDirectory))
        {
            return;
        }

        _dumpRegistry.SetDump(exeName, dumpsDirectory);

        _logger.LogInformation("Turned on memory dump reporting for {exeName}", exeName);
    }
}
