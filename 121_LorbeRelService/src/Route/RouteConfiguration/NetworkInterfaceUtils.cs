/*
 * Finds the network interface that owns the IP address a VPN protocol maps to, and reads that
 * interface's IPv4 properties through the adapter information provider. The property lookup
 * depends on the address match and returns null whenever no interface matches.
 */
using System.Linq;
using System.Net.NetworkInformation;
using BrareVan.Liberation.OS.Devices;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.Network.Contracts;

namespace LorbeRel.Service.Route.RouteConfiguration;

internal class NetworkInterfaceUtils : INetworkInterfaceUtils
{
    private readonly INetworkInterfaceFacade _networkInterfaceFacade;
    private readonly IVpnAdapterInformationProvider _vpnAdapterInformationProvider;

    public NetworkInterfaceUtils(
        INetworkInterfaceFacade networkInterfaceFacade,
        IVpnAdapterInformationProvider vpnAdapterInformationProvider)
    {
        _networkInterfaceFacade = networkInterfaceFacade;
        _vpnAdapterInformationProvider = vpnAdapterInformationProvider;
    }

    /// <summary>
    /// Scans every interface and returns the first one that has any unicast address equal to the
    /// protocol's IP, or null if none does.
    /// </summary>
    public NetworkInterface? GetNetworkInterfaceMatchingProtocolsUniCastAddress(VpnProtocol protocol) =>
        _networkInterfaceFacade.GetAllNetworkInterfaces().FirstOrDefault(x =>
            x.GetIPProperties().UnicastAddresses.Any(ip =>
                ip.Address.Equals(protocol.GetNetworkInterfaceIp())));

    public IPv4AdapterProperties? GetNetworkInterfaceProperties(VpnProtocol forProtocol)
    {
        var currentVpnInterface = GetNetworkInterfaceMatchingProtocolsUniCastAddress(forProtocol);
        // The provider is only called once an interface has been found.
        return currentVpnInterface == null
            ? null
            : _vpnAdapterInformationProvider.GetAdapterIPv4Properties(currentVpnInterface);
    }
}
