/*
 * Loads a native DLL from the folder of the given assembly through the Win32 LoadLibrary call. If
 * the returned handle is zero, it throws a TypeInitializationException that names the path it
 * tried.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace BrareVan.FendaTo.Core;

public static class DllLoader
{
    [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
    private static extern IntPtr LoadLibrary(string dllToLoad);

    public static void Init(Assembly assembly, string dllName)
    {
        var path = Path.Combine(Path.GetDirectoryName(assembly.Location) ?? string.Empty, dllName);
        var moduleHandle = LoadLibrary(path);
        if (moduleHandle == IntPtr.Zero) throw new TypeInitializationException(path, null);
    }
}
