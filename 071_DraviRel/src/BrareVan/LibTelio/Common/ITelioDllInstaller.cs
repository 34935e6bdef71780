/*
 * Contract for checking, naming and installing library variants in a directory, each chosen by
 * DllType.
 */
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LibTelio.Common;

public interface ITelioDllInstaller
{
    (bool, bool) IsDllInstalled(string directoryName, DllType dllType);
    /// <summary>
    /// Reports through Result&lt;bool&gt;, whereas InstallAllDlls below returns nothing.
    /// </summary>
    Result<bool> InstallDll(string dirName, DllType dllType);

    string FullDllName(DllType dllType);
    void InstallAllDlls(string directoryName);
}
