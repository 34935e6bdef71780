/*
 * Contract for getting whitelisted adapter names or network interfaces, with or without a VPN
 * configuration.
 */
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;

namespace BrareVan.LorbeRel.Meshnet.Service;

public interface IWhitelistAdaptersProvider
{
    Task<string[]> GetWhitelistedAdapters(IVpnConfig vpnConfig);
    Task<NetworkInterface[]> GetWhitelistedInterfaces();
    Task<NetworkInterface[]> GetWhitelistedInterfaces(IVpnConfig vpnConfig);
}
