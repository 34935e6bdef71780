/*
 * Looks up, for a given VPN protocol, the matching network interface or its IPv4 adapter
 * properties.
 */
using System.Net.NetworkInformation;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.Liberation.OS.Devices;

#pragma warning disable IDE0130 // Namespace does not match folder structure
namespace LorbeRel.Service.Route.RouteConfiguration
{
    public interface INetworkInterfaceUtils
    {
        /// <summary>
        /// Finds the interface by the unicast address linked to the protocol; the result is null
        /// when no interface matches.
        /// </summary>
        NetworkInterface? GetNetworkInterfaceMatchingProtocolsUniCastAddress(VpnProtocol protocol);
        /// <summary>
        /// Also returns null when no properties are found.
        /// </summary>
        IPv4AdapterProperties? GetNetworkInterfaceProperties(VpnProtocol forProtocol);
    }
}
#pragma warning restore IDE0130 // Namespace does not match folder structure
