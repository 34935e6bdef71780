/*
 * Reports whether any process with the given name is running, then disposes every Process object
 * the lookup returned.
 */
using System.Diagnostics;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

public class ProcessInformationService : IProcessInformationService
{
    /// <inheritdoc/>
    public bool IsProcessRunning(string processName)
    {
        var processes = Process.GetProcessesByName(processName);

        try
        {
            return processes.Length > 0;
        }
        finally
        {
            // The finally block disposes each handle even though only the count is read.
            foreach (var process in processes)
            {
                process.Dispose();
            }
        }
    }
}
