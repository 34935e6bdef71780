/*
 * Reports whether this process owns the system-wide foreground window, or the active window of the
 * calling thread, by calling Win32 through P/Invoke. Both checks follow the same steps. Each gets
 * a handle and rejects it unless WPF maps it to an HwndSource whose root visual is a Window. It
 * then compares the process id that owns the window with Environment.ProcessId.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace BrareVan.LorbeRel.Notifications.Shared.Common;

public class AppFocusInspector : IAppFocusInspector
{
    [DllImport("user32.dll", EntryPoint = "GetForegroundWindow", CharSet = CharSet.Auto, ExactSpelling = true)]
    private static extern nint GetForegroundWindow();

    [DllImport("user32.dll", EntryPoint = "GetActiveWindow", CharSet = CharSet.Auto, ExactSpelling = true)]
    private static extern nint GetActiveWindow();

    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern int GetWindowThreadProcessId(nint handle, out int processId);

    public bool IsApplicationInFocus()
    {
        // The foreground window can belong to any process, so this handle often points to another
        // application.
        var handle = GetForegroundWindow();
        if (!IsWindowHandle(handle))
        {
            return false;
        }

        var pid = Environment.ProcessId;
        GetWindowThreadProcessId(handle, out var windowProcessId);

        return pid == windowProcessId;
    }

    public bool IsApplicationActive()
    {
        // GetActiveWindow only sees windows tied to the calling thread's message queue, so its
        // result depends on which thread calls this.
        var handle = GetActiveWindow();
        if (!IsWindowHandle(handle))
        {
            return false;
        }

        var pid = Environment.ProcessId;
        GetWindowThreadProcessId(handle, out var windowProcessId);

        return pid == windowProcessId;
    }

    private bool IsWindowHandle(nint handle)
    {
        // HwndSource.FromHwnd gives null for handles that have no WPF HwndSource, so non-WPF
        // windows and non-Window root visuals count as not focused.
        return handle != IntPtr.Zero && HwndSource.FromHwnd(handle)?.RootVisual is Window;
    }
}
