/*
 * Declares one synchronous call that makes sure WinTun is installed and returns nothing.
 */
namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Interfaces;

public interface IWinTunInstaller
{
    void EnsureWinTunInstalled();
}
