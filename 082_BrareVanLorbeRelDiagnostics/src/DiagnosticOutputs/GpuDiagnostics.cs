/*
 * Builds one Markdown table per display adapter from WMI's Win32_VideoController class, with rows
 * in the order of _propertyNames. InstalledDisplayDrivers is the only special case: BuildGpuTable
 * sends it through SplitDriverPaths so its comma-separated paths show one per line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs;

public class GpuDiagnostics : IDiagnostics
{
    private const string InstalledDisplayDrivers = "InstalledDisplayDrivers";

    private static readonly string[] _propertyNames =
    [
        "Name",
        "DeviceID",
        "AdapterRAM",
        "AdapterDACType",
        "Monochrome",
        InstalledDisplayDrivers,
        "DriverDate",
        "DriverVersion",
        "VideoProcessor",
        "VideoArchitecture",
        "VideoModeDescription",
        "VideoMemoryType"
    ];

    public Task<IEnumerable<string>> Output()
    {
        using ManagementObjectSearcher searcher = new("SELECT * FROM Win32_VideoController");
        var gpus = searcher.Get().Cast<ManagementObject>();
        return Task.FromResult<IEnumerable<string>>([.. gpus.Select(BuildGpuTable)]);
    }

    private static string BuildGpuTable(ManagementObject gpu)
        => _propertyNames.Select(key => (key, key is InstalledDisplayDrivers ? SplitDriverPaths(gpu[key]) : gpu[key])).ToMarkdownTable()!;

    /// <summary>
    /// Non-string values, including null, are returned unchanged. For "a.dll, ,b.dll" the result is
    /// "a.dll" and "b.dll" joined by a newline, because each entry is trimmed and blank entries are
    /// dropped.
    /// </summary>
    private static object SplitDriverPaths(object value)
        => value is not string str ? value : string.Join(Environment.NewLine, str.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
}
