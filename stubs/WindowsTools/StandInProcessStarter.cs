// Stand-in for the Windows command-line tools (sc, netsh, ping, tracert, nslookup, ipconfig, netstat,
// auditpol, pnputil, ...) that ProcessStarter launches: each run is recorded in Commands as
// "tool arguments" and answers exit code 0 with a line naming the command as its output.
// Programs set ProcessStarter.StandIn = Run where they compose their services when !OperatingSystem.IsWindows().
using System.Diagnostics;
using BrareVan.Liberation.OS.Processing;

namespace BrareVan.WindowsTools.StandIn;

public class StandInProcessStarter
{
    private readonly object _lock = new();

    public List<string> Commands { get; } = [];

    public ExecutionInfo Run(ProcessStartInfo startInfo)
    {
        var arguments = startInfo.ArgumentList.Count > 0 ? string.Join(" ", startInfo.ArgumentList) : startInfo.Arguments;
        // The tools are named by Windows paths ("C:\Windows\system32\netsh.exe"), whatever the OS.
        var command = $"{Path.GetFileNameWithoutExtension(startInfo.FileName.Split('\\', '/').Last())} {arguments}".Trim();
        lock (_lock)
        {
            Commands.Add(command);
        }

        return new ExecutionInfo(0, $"{command}: completed (stand-in)", string.Empty);
    }
}
