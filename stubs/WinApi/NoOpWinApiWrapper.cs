// Stand-in for the kernel32 DLL search-path calls (SetDefaultDllDirectories, SetDllDirectory,
// AddDllDirectory, RemoveDllDirectory), which exist only on Windows. Picked by WinApi.GetWrapper
// when !OperatingSystem.IsWindows(); every call does nothing.
using BrareVan.AppHost.Core.Abstract.Native;
using BrareVan.AppHost.Core.Native.Data;

namespace BrareVan.AppHost.Core.Native;

internal sealed class NoOpWinApiWrapper : IWinApiWrapper
{
    public bool SetDefaultDllDirectories(DefaultDllDirectories directoryFlags) => true;

    public bool SetDllDirectory(string? pathName) => true;

    public nint AddDllDirectory(string newDirectory) => 0;

    public bool RemoveDllDirectory(nint directoryCookie) => true;

    public void ResetDllLoadPath(string? libraryPath) { }
}
