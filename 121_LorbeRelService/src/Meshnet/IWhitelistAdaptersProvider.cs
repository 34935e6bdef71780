/*
 * Asynchronously lists whitelisted adapters, either as name strings for a given VPN config or as
 * NetworkInterface objects with or without one.
 */
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;

namespace LorbeRel.Service.Meshnet;

public interface IWhitelistAdaptersProvider
{
    Task<string[]> GetWhitelistedAdapters(IVpnConfig vpnConfig);
    Task<NetworkInterface[]> GetWhitelistedInterfaces();
    Task<NetworkInterface[]> GetWhitelistedInterfaces(IVpnConfig vpnConfig);
}
