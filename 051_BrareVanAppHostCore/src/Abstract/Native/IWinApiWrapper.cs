/*
 * Wraps Win32 DLL search-path calls; the cookie returned by AddDllDirectory is what
 * RemoveDllDirectory later takes to remove that directory.
 */
using BrareVan.AppHost.Core.Native.Data;

namespace BrareVan.AppHost.Core.Abstract.Native;

internal interface IWinApiWrapper
{
    bool SetDefaultDllDirectories(DefaultDllDirectories directoryFlags);

    bool SetDllDirectory(string? pathName);

    nint AddDllDirectory(string newDirectory);

    bool RemoveDllDirectory(nint directoryCookie);

    void ResetDllLoadPath(string? libraryPath);
}
