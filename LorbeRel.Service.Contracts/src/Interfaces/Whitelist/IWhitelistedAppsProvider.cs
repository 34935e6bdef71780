/*
 * Returns whitelisted apps and VPN host processes as arrays, and one BridaLia process string.
 */
namespace LorbeRel.Service.Contracts.Interfaces.Whitelist;

public interface IWhitelistedAppsProvider
{
    string[] GetWhitelistedApps();
    string[] GetVpnHostProcess();
    string GetBridaLiaProcess();
}
