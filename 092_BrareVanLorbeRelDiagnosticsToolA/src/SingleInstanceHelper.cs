using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application;

/// <summary>
/// Keeps one copy of the tool running: the first copy holds a named mutex for the process's life;
/// a later copy brings the running copy's window (found by its title) to the front and exits.
/// </summary>
internal static class SingleInstanceHelper
{
    private static Mutex? _mutex;

    public static void EnsureSingleAppInstance(string mainWindowTitle, string uniqueId)
    {
        _mutex = new Mutex(true, uniqueId, out var createdNew);
        if (createdNew)
        {
            return;
        }

        var running = Process.GetProcesses().FirstOrDefault(p => p.MainWindowTitle == mainWindowTitle);
        if (running != null)
        {
            SetForegroundWindow(running.MainWindowHandle);
        }

        Environment.Exit(0);
    }

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool SetForegroundWindow(IntPtr hWnd);
}
