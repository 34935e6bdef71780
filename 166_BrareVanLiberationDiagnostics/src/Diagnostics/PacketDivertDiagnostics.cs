/*
 * Reports, as two lines, whether the NDivert driver file exists and the status of its driver
 * service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using BrareVan.Liberation.Diagnostics.Core;
using BrareVan.Liberation.OS;

namespace BrareVan.Liberation.Diagnostics.Diagnostics;

public class PacketDivertDiagnostics : IDiagnostics
{
    public readonly string DriverName = "NDivert";
    public readonly string DriverPath = @"Drivers\NDivert.sys";

    public async Task<IEnumerable<string>> Output() => await Task.FromResult(CollectDiagnostics());

    private IEnumerable<string> CollectDiagnostics()
    {
        yield return $"Driver installed: {DriverInstalled()}";
        yield return $"Driver service status: {GetServiceStatus()}";
    }

    /// <summary>
    /// GetDevices lists driver services only; the name match ignores case, and an absent service
    /// gives Not found.
    /// </summary>
    private string GetServiceStatus() =>
        ServiceController.GetDevices().FirstOrDefault(s => s.ServiceName.Equals(DriverName, StringComparison.CurrentCultureIgnoreCase))?.Status.ToString() ?? "Not found";

    private bool DriverInstalled() => File.Exists(GetDriverPath());

    /// <summary>
    /// The path is resolved against the process's current working directory, so the result depends
    /// on where the process was started, not on where the executable lives.
    /// </summary>
    private string GetDriverPath() => Path.Combine(Directory.GetCurrentDirectory(), DriverPath);
}
