/*
 * Names VPN protocols and maps the numbered protocols to the IPv4 routes their adapter needs when
 * meshnet is off. The route methods build on each other. GetDefaultRoutesOnMeshnetOff picks a
 * fixed route table. GetLocalRouteOnMeshnetOff turns the adapter address from
 * GetNetworkInterfaceIp into a host route.
 * GetMandatoryRoutesForProtocolsNetworkInterfaceOnMeshnetOff combines the two.
 */
using System.ComponentModel;
using System.Linq;
using System.Net;
using LorbeRel.Core.Attributes;
using BrareVan.LorbeRel.NetworkConfiguration.RouteTable;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;

public enum VpnProtocol
{
    /// <summary>
    /// Zero value, shared with NotSet further down.
    /// </summary>
    None = default,

    [AnalyticsDescription("u")]
    [Description("OpenVPN")]
    Udp = 1,

    [AnalyticsDescription("t")]
    [Description("OpenVPN")]
    Tcp = 2,

    [AnalyticsDescription("u")]
    [Description("OpenVPN")]
    XorUdp = 3,

    [AnalyticsDescription("t")]
    [Description("OpenVPN")]
    XorTcp = 4,

    [AnalyticsDescription("n")]
    [Description("ValsaLia")]
    ValsaLiaUdp = 5,

    [AnalyticsDescription("w")]
    [Description("CalroRio")]
    CalroRioTcp = 6,

    [AnalyticsDescription("w")]
    [Description("CalroRio")]
    CalroRioUdp = 7,

    // The names the app side (042) maps its protocols to.
    OpenVpnUdp,
    /// <summary>
    /// These names continue the implicit numbering after 7, so OpenVpnUdp is 8. None of the route
    /// methods match these names, so they get no routes and no adapter address.
    /// </summary>
    OpenVpnTcp,
    ValsaLia,
    Nat,
    Proxy,
    ProxyTcp,
    ProxyUdp,
    StealthTcp,
    Unknown,
    Valsalia,
    Proxy4LegacyTcp,
    Proxy4LegacyUdp,
    CalroRioQuic,
    Proxy4QuicUdp,
    WebTransport,
    // The names the VPN service's leak guards check.
    Others,
    CalroRio,
    LEGACY,
    /// <summary>
    /// An alias of None (0), not a separate value.
    /// </summary>
    NotSet = None,
}

public static class VpnProtocolExtensions
{
    private static readonly Ip4RouteEntry[] _openVpnDefaultRoutes =
    [
        new Ip4RouteEntry
        {
            DestinationIp = IPAddress.Any,
            SubnetMask = IPAddress.Parse("128.0.0.0"),
            GatewayIp = IPAddress.Parse("10.100.0.1"),
        },
        new Ip4RouteEntry
        {
            DestinationIp = IPAddress.Parse("128.0.0.0"),
            SubnetMask = IPAddress.Parse("128.0.0.0"),
            GatewayIp = IPAddress.Parse("10.100.0.1"),
        },
    ];

    private static readonly Ip4RouteEntry[] _valsaLiaDefaultRoutes =
    [
        new Ip4RouteEntry
        {
            DestinationIp = IPAddress.Any,
            SubnetMask = IPAddress.Any,
            GatewayIp = IPAddress.Parse("10.5.0.1"),
        },
    ];

    private static readonly Ip4RouteEntry[] _calroRioDefaultRoutes =
    [
        new Ip4RouteEntry
        {
            DestinationIp = IPAddress.Any,
            SubnetMask = IPAddress.Any,
            GatewayIp = IPAddress.Parse("10.3.0.1"),
        },
    ];

    private static readonly Ip4RouteEntry[] _calroRioOnLinkDefaultRoutes =
    [
        new Ip4RouteEntry
        {
            DestinationIp = IPAddress.Any,
            SubnetMask = IPAddress.Any,
            GatewayIp = IPAddress.Parse("10.3.0.2"),
        },
    ];

    /// <summary>
    /// Both CalroRio protocols share one table, chosen by the flag. Any name outside the listed
    /// protocols gets an empty array.
    /// </summary>
    public static Ip4RouteEntry[] GetDefaultRoutesOnMeshnetOff(
        this VpnProtocol protocol,
        bool isCalroRioDefaultRouteNextHopOnLink) =>
        protocol switch
        {
            VpnProtocol.ValsaLiaUdp => _valsaLiaDefaultRoutes,
            VpnProtocol.CalroRioTcp or VpnProtocol.CalroRioUdp =>
                isCalroRioDefaultRouteNextHopOnLink ? _calroRioOnLinkDefaultRoutes : _calroRioDefaultRoutes,
            VpnProtocol.Udp or VpnProtocol.Tcp or VpnProtocol.XorUdp or VpnProtocol.XorTcp => _openVpnDefaultRoutes,
            _ => [],
        };

    public static Ip4RouteEntry? GetLocalRouteOnMeshnetOff(this VpnProtocol protocol)
    {
        var protocolNetIfIp = GetNetworkInterfaceIp(protocol);
        if (protocolNetIfIp is null)
        {
            return null;
        }

        return new Ip4RouteEntry
        {
            DestinationIp = protocolNetIfIp,
            SubnetMask = IPAddress.Broadcast,
            GatewayIp = protocolNetIfIp,
        };
    }

    public static IPAddress? GetNetworkInterfaceIp(this VpnProtocol protocol) =>
        protocol switch
        {
            VpnProtocol.ValsaLiaUdp => IPAddress.Parse("10.5.0.2"),
            VpnProtocol.CalroRioTcp or VpnProtocol.CalroRioUdp => IPAddress.Parse("10.3.0.2"),
            VpnProtocol.Udp or VpnProtocol.Tcp or VpnProtocol.XorUdp or VpnProtocol.XorTcp =>
                IPAddress.Parse("10.100.0.2"),
            _ => null,
        };

    /// <summary>
    /// Returns the default routes followed by the local host route. For example, Udp gives three
    /// entries and ValsaLiaUdp gives two. None gives an empty array straight away.
    /// </summary>
    public static Ip4RouteEntry[] GetMandatoryRoutesForProtocolsNetworkInterfaceOnMeshnetOff(
        this VpnProtocol protocol,
        bool isCalroRioDefaultRouteNextHopOnLink)
    {
        if (protocol == VpnProtocol.None)
        {
            return [];
        }

        var protocolAdapterRoutes = protocol.GetDefaultRoutesOnMeshnetOff(isCalroRioDefaultRouteNextHopOnLink);

        var localRoute = protocol.GetLocalRouteOnMeshnetOff();
        if (localRoute is not null)
        {
            // Concat and ToArray build a new array, so the shared static route table stays
            // unchanged.
            protocolAdapterRoutes = protocolAdapterRoutes
                    .Concat(
                        [
                            (Ip4RouteEntry)localRoute,
                        ])
                    .ToArray();
        }

        return protocolAdapterRoutes;
    }
}
