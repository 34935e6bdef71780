using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using BrareVan.Liberation.OS.WindowsRegistry;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs;

/// <summary>
/// State, start type and version of the background update service.
/// </summary>
public class UpdateServiceDiagnostics(IRegistryManager registryManager) : IDiagnostics
{
    private const string UninstallRegistryPath =
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{6E35DB82-3D19-4DD6-B8CB-F082815FDE18}_is1";
    private const string DefaultValue = "Not found";

    public Task<IEnumerable<string>> Output()
    {
        using var service = ServiceController.GetServices()
            .FirstOrDefault(s => s.ServiceName.Equals("MelranexUpdaterService", StringComparison.OrdinalIgnoreCase));
        (string, object?)[] entries =
        [
            ("Status", service?.Status.ToString() ?? DefaultValue),
            ("Startup type", service?.StartType.ToString() ?? DefaultValue),
            ("Version", registryManager.GetLocalMachineRegistryValue(UninstallRegistryPath, "DisplayVersion", DefaultValue)),
        ];
        return Task.FromResult<IEnumerable<string>>([entries.ToMarkdownTable()]);
    }
}
