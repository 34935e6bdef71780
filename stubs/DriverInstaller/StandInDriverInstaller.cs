// Stands in for the Windows Service Control Manager, pnputil and netcfg behind IDriverInstaller (Windows only):
// a table of driver services and network components, changed by the same calls.
using System;
using System.Collections.Generic;
using System.IO;
using BrareVan.Utils.Drivers.PnpUtil;

namespace BrareVan.Utils.Drivers;

public class StandInDriverInstaller : IDriverInstaller
{
    private readonly Dictionary<string, DriverServiceConfig> _services = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Network components installed through netcfg ("-i Id"), by id.</summary>
    public HashSet<string> NetComponents { get; } = new(StringComparer.OrdinalIgnoreCase);

    public List<string> NetcfgRuns { get; } = [];

    public bool IsInstalled(string serviceName) => _services.ContainsKey(serviceName);

    public void Install(DriverServiceConfig driverServiceConfig)
    {
        if (!_services.TryAdd(driverServiceConfig.Name, driverServiceConfig))
        {
            throw new InvalidOperationException($"The service '{driverServiceConfig.Name}' already exists.");
        }
    }

    public void Uninstall(string serviceName) => _services.Remove(serviceName);

    public void StopDriver(string serviceName)
    {
        if (!_services.ContainsKey(serviceName))
        {
            throw new InvalidOperationException("Failed to open service: " + serviceName);
        }
    }

    public DriverInstallationResult InstallDriverFromInf(string path, bool installDevice = true) =>
        new() { ExitCode = File.Exists(path) ? PnpUtilExitCode.Success : PnpUtilExitCode.Failed };

    /// <summary>
    /// "-l file.inf ... -i Id" installs component Id when the inf is in the working directory; "-u Id" removes it.
    /// </summary>
    public bool StartNetcfgProcess(string args, string workingDirectory)
    {
        NetcfgRuns.Add(args);
        var parts = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var uninstall = Array.IndexOf(parts, "-u");
        if (uninstall >= 0 && uninstall + 1 < parts.Length)
        {
            return NetComponents.Remove(parts[uninstall + 1]);
        }

        var inf = Array.IndexOf(parts, "-l");
        var id = Array.IndexOf(parts, "-i");
        if (inf < 0 || id < 0 || inf + 1 >= parts.Length || id + 1 >= parts.Length
            || !File.Exists(Path.Combine(workingDirectory, parts[inf + 1].Replace('\\', Path.DirectorySeparatorChar))))
        {
            return false;
        }

        NetComponents.Add(parts[id + 1]);
        return true;
    }
}
