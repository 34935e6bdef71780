/*
 * Builds one Markdown table per processor reported by WMI's Win32_Processor class. Output runs the
 * query and passes each result to BuildCpuTable. That method pairs every name in _propertyNames
 * with the processor's value, and the array's order becomes the row order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs;

public class CpuDiagnostics : IDiagnostics
{
    private static readonly string[] _propertyNames =
    [
        "Name",
        "DeviceID",
        "Version",
        "Architecture",
        "Availability",
        "CpuStatus",
        "LoadPercentage",
        "NumberOfCores",
        "Status",
        "ThreadCount",
        "CurrentClockSpeed",
        "ConfigManagerErrorCode",
        "ErrorDescription",
        "Family",
        "Manufacturer"
    ];

    public Task<IEnumerable<string>> Output()
    {
        using ManagementObjectSearcher searcher = new("SELECT * FROM Win32_Processor");
        var cpus = searcher.Get().Cast<ManagementObject>();
        // The collection expression builds all tables right away, before the searcher is disposed
        // when the method exits.
        return Task.FromResult<IEnumerable<string>>([..cpus.Select(BuildCpuTable)]);
    }

    private static string BuildCpuTable(ManagementObject cpu)
        => _propertyNames.Select(key => (key, cpu[key])).ToMarkdownTable()!;
}
