/*
 * Restarts either the desktop app or the background service by running a separate restarter
 * executable from the entry assembly's directory. Each explicit Restart implementation builds a
 * command line with a process name and a dated log path. Both then share Run, which starts the
 * restarter without a window, waits up to 35 seconds and turns its exit code into a result. Only
 * exit code 0 counts as success, and any other or missing code is logged as an error and returns
 * false.
 */
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Common;

namespace Restarter.Client;

public class RestarterClient : IAppRestarter, IServiceRestarter
{
    // Off Windows the restarter's executable has no extension.
    private static readonly string ExecutableName = OperatingSystem.IsWindows() ? "lorberel-restarter.exe" : "lorberel-restarter";
    private const string ExeExtensions = ".exe";
    private static readonly TimeSpan _timeout = TimeSpan.FromSeconds(35);

    /// <summary>
    /// The date is captured once when the type initializes, so a process running past midnight
    /// keeps the earlier day's file name.
    /// </summary>
    private static readonly string _appLogFilePath = Path.Combine(ApplicationPaths.LocalAppDataLogs,
        $"restarter-app-{DateTime.Today:yyyyMMdd}.log");

    /// <summary>
    /// Service logs go under the machine-wide common application data folder instead of the
    /// per-user log folder.
    /// </summary>
    private static readonly string _serviceLogFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
        "LorbeRel", "logs",
        $"restarter-service-{DateTime.Today:yyyyMMdd}.log");

    private readonly ISandboxAssembliesCacheProvider _assembliesCacheProvider;
    private readonly ILogger<RestarterClient> _logger;
    private readonly IMelranexProcessLauncher _melranexProcessLauncher;
    private readonly IProcessLauncher _processLauncher;

    public RestarterClient(
        ISandboxAssembliesCacheProvider assembliesCacheProvider,
        IProcessLauncher processLauncher,
        IMelranexProcessLauncher melranexProcessLauncher,
        ILogger<RestarterClient> logger)
    {
        _assembliesCacheProvider = assembliesCacheProvider; 
        _logger = logger;
        _melranexProcessLauncher = melranexProcessLauncher;
        _processLauncher = processLauncher;
    }

    bool IAppRestarter.Restart()
    {
        // Replace removes every ".exe" occurrence, so "App.exe" becomes "App".
        var processName = Path.GetFileName(_assembliesCacheProvider.ExecutablePath).Replace(ExeExtensions, string.Empty);
        return Run($"-n \"{processName}\" -l \"{_appLogFilePath}\"");
    }

    bool IServiceRestarter.Restart()
    {
        return Run($"-n lorberel-service -s -l \"{_serviceLogFilePath}\"");
    }

    private bool Run(string arguments)
    {
        _logger.LogInformation("Restarting with args: {Arguments}", arguments);

        var startInfo = new ProcessStartInfo(Path.Combine(
            SandboxAssembliesCache.EntryAssemblyDirectory(), ExecutableName))
        {
            Arguments = arguments,
            CreateNoWindow = true,
            UseShellExecute = false
        };
                
        var exitCode = _melranexProcessLauncher.LaunchWithValidationAndWait(startInfo, _timeout);
        
        _logger.LogInformation("Restarter exit code: {Code}", exitCode);
        
        // Short-circuit evaluation calls LogErrorWithExitCode only for non-zero or null codes, and
        // because that method always returns false, the error is logged and false is returned in
        // one step.
        return exitCode == 0 || LogErrorWithExitCode(exitCode);
    }
    
    private bool LogErrorWithExitCode(int? exitCode)
    {
        _logger.LogError("Failed to restart process. Exit code: {Code}", exitCode?.ToString() ?? "null");
        
        return false;
    }
}

/// <summary>
/// RestarterClient implements both same-named Restart methods explicitly, so callers must hold the
/// interface type to choose app or service.
/// </summary>
public interface IAppRestarter
{
    bool Restart();
}

public interface IServiceRestarter
{
    bool Restart();
}
