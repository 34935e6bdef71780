using System.Diagnostics;

namespace LorbeRel.Infrastructure.Windows.Restart.System;

/// <summary>
/// Restarts the machine through the system's shutdown command.
/// </summary>
public class SystemRestartService
{
    public void Restart(TimeSpan delay)
    {
        var arguments = OperatingSystem.IsWindows() ? $"/r /t {(int)delay.TotalSeconds}" : $"-r +{(int)delay.TotalMinutes}";
        Process.Start(new ProcessStartInfo("shutdown", arguments) { UseShellExecute = false })?.Dispose();
    }
}
