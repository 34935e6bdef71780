using System.Diagnostics;

namespace ThreatProtectionService.Infrastructure.Windows
{
    /// <summary>
    /// Looks up running processes by name.
    /// </summary>
    public interface IProcess
    {
        Process[] GetProcessesByName(string name);
    }
}
