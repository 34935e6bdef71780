/*
 * Declares a provider contract for the list of VPN host executable paths.
 */
namespace LorbeRel.Service.Whitelist
{
    public interface IVpnHostProcessProvider
    {
        string[] GetVpnHostProcess();
    }
}
