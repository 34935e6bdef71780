/*
 * Declares checking and installing native libraries in a directory, each chosen by DllType.
 */
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace DraviRel.Telio.Common
{
    public interface ITelioDllInstaller
    {
        (bool isFileExisting, bool isFileReadable) IsDllInstalled(string directoryName, DllType dllType);

        Result<bool> InstallDll(string dirName, DllType dllType);

        string FullDllName(DllType dllType);

        void InstallAllDlls(string directoryName);
    }

    public enum DllType
    {
        WinTun,
        Telio,
        WireGuard
        ,Libteliodll = Telio,
        Libwg = WireGuard,
        Libdata
    }
}
