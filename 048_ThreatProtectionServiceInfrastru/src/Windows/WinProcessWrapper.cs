using System.Diagnostics;

namespace ThreatProtectionService.Infrastructure.Windows;

public sealed class WinProcessWrapper : IProcess
{
    public Process[] GetProcessesByName(string name) => Process.GetProcessesByName(name);
}
