using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace BrareVan.TelriRen.Helpers;

/// <summary>
/// Brings the window of an installer copy that is already running to the front.
/// </summary>
public static class WindowManager
{
    private const int SwRestore = 9;

    public static void FocusExistingWindow()
    {
        using var current = Process.GetCurrentProcess();
        var window = Process.GetProcessesByName(current.ProcessName)
            .Where(p => p.Id != current.Id)
            .Select(p => p.MainWindowHandle)
            .FirstOrDefault(h => h != IntPtr.Zero);
        if (window != IntPtr.Zero && OperatingSystem.IsWindows())
        {
            ShowWindow(window, SwRestore);
            SetForegroundWindow(window);
        }
    }

    [DllImport("user32.dll")]
    private static extern bool SetForegroundWindow(IntPtr hWnd);

    [DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
}
