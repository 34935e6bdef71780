using System.Diagnostics;
using System.IO;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.Services.Instrumentation;

/// <summary> Starts the diagnostics tool (092) installed beside the app. </summary>
public class DiagnosticsLauncher : IDiagnosticsLauncher
{
    public void Start() =>
        Process.Start(new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "BrareVan.LorbeRel.DiagnosticsTool.Application.exe"))
            { UseShellExecute = true });
}
