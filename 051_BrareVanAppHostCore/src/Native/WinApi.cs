using System.Runtime.InteropServices;
using BrareVan.AppHost.Core.Abstract.Native;
using BrareVan.AppHost.Core.Native.Data;

namespace BrareVan.AppHost.Core.Native;

/// <summary>
/// kernel32 DLL search-path calls; off Windows <see cref="GetWrapper"/> gives the no-op stand-in.
/// </summary>
internal static class WinApi
{
    public static IWinApiWrapper GetWrapper() => OperatingSystem.IsWindows() ? new Kernel32Wrapper() : new NoOpWinApiWrapper();

    public static bool SetDefaultDllDirectories(DefaultDllDirectories directoryFlags) => GetWrapper().SetDefaultDllDirectories(directoryFlags);

    public static void ResetDllLoadPath(string? libraryPath) => GetWrapper().ResetDllLoadPath(libraryPath);

    private sealed class Kernel32Wrapper : IWinApiWrapper
    {
        bool IWinApiWrapper.SetDefaultDllDirectories(DefaultDllDirectories directoryFlags) => SetDefaultDllDirectories(directoryFlags);

        bool IWinApiWrapper.SetDllDirectory(string? pathName) => SetDllDirectory(pathName);

        nint IWinApiWrapper.AddDllDirectory(string newDirectory) => AddDllDirectory(newDirectory);

        bool IWinApiWrapper.RemoveDllDirectory(nint directoryCookie) => RemoveDllDirectory(directoryCookie);

        /// <summary>
        /// Null restores the standard search order; a path is searched before the standard order.
        /// </summary>
        void IWinApiWrapper.ResetDllLoadPath(string? libraryPath) => SetDllDirectory(libraryPath);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetDefaultDllDirectories(DefaultDllDirectories directoryFlags);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetDllDirectory(string? pathName);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern nint AddDllDirectory(string newDirectory);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool RemoveDllDirectory(nint directoryCookie);
    }
}
