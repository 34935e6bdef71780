using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace BrareVan.Liberation.OS.Processing;

/// <summary>
/// Kills every running process with the given name (without ".exe"); for an AppInfo with a path,
/// only the processes started from that file.
/// </summary>
public class ProcessTerminator : IProcessTerminator
{
    public void Terminate(string name)
    {
        foreach (var process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(name)))
        {
            Kill(process);
        }
    }

    public void Terminate(AppInfo appInfo)
    {
        if (string.IsNullOrEmpty(appInfo.Path))
        {
            Terminate(appInfo.Name);
            return;
        }

        var fullPath = Path.GetFullPath(appInfo.Path);
        foreach (var process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(fullPath))
                     .Where(p => string.Equals(GetPath(p), fullPath, StringComparison.OrdinalIgnoreCase)))
        {
            Kill(process);
        }
    }

    public Task TerminateAsync(string name) => Task.Run(() => Terminate(name));

    public Task TerminateAsync(AppInfo appInfo) => Task.Run(() => Terminate(appInfo));

    private static string? GetPath(Process process)
    {
        try
        {
            return process.MainModule?.FileName;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// A process that has already exited or cannot be touched is skipped.
    /// </summary>
    private static void Kill(Process process)
    {
        using (process)
        {
            try
            {
                process.Kill(entireProcessTree: true);
            }
            catch (Exception e) when (e is InvalidOperationException or System.ComponentModel.Win32Exception)
            {
            }
        }
    }
}
