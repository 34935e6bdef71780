using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.Liberation.OS.WindowsRegistry;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs;

/// <summary>
/// Which known third-party network filtering drivers are registered in the current and the last
/// boot's control set.
/// </summary>
public class ThreatProtectionDiagnostics(IRegistryManager registryManager) : IDiagnostics
{
    private static readonly string[] KnownDrivers =
        ["eppwfp", "gpfltdrv", "fpnetcon", "swi_callout", "iwdmwfp", "epfwwfp", "epfwwfpr", "aswstm", "fsni", "bdfwfpf_pc", "bdfwfpf", "BdDci", "acsock", "nisdrv", "symnets", "amoncdw7", "amoncdw8", "webssx"];

    public Task<IEnumerable<string>> Output() => Task.FromResult<IEnumerable<string>>(
    [
        Drivers(@"SYSTEM\CurrentControlSet\Services", "Current boot drivers"),
        Drivers(@"SYSTEM\ControlSet001\Services", "Last boot drivers"),
    ]);

    private string Drivers(string registryPath, string title)
    {
        var subKeys = registryManager.GetLocalMachineSubKeys(registryPath) ?? [];
        var found = KnownDrivers.Where(driver => subKeys.Contains(driver, StringComparer.OrdinalIgnoreCase));
        return $"{title}: {string.Join(", ", found)}";
    }
}
