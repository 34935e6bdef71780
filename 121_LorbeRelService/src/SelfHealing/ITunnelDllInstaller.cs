/*
 * Contract for installing the tunnel DLLs.
 */
namespace LorbeRel.Service.SelfHealing;

public interface ITunnelDllInstaller
{
    void InstallDlls();
}
