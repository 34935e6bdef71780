using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.Liberation.OS.WindowsRegistry;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs;

/// <summary>
/// Reports the installed Visual C++ 2015+ runtimes per architecture from the registry.
/// </summary>
public class VisualCRedistributableDiagnostics(IRegistryManager registryManager) : IDiagnostics
{
    private const string RuntimesPath = @"SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\";

    public Task<IEnumerable<string>> Output()
    {
        var lines = new List<string>();
        foreach (var architecture in new[] { "x64", "x86", "arm64" })
        {
            var version = registryManager.GetLocalMachineRegistryValue(RuntimesPath + architecture, "Version", null);
            lines.Add($"{architecture}: {version ?? "Not installed"}");
        }

        return Task.FromResult<IEnumerable<string>>([lines.ToMarkdownBulletList()]);
    }
}
