/*
 * Contract for checking and writing a native DLL into a given directory.
 */
namespace BrareVan.LorbeRel.WinTun.Common
{
    public interface IDllInstaller
    {
        (bool IsInstalled, bool IsUpToDate) IsDllInstalled(string directoryName);
        void InstallDll(string dirName);
    }
}
