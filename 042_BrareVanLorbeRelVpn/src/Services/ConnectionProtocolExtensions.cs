/*
 * Maps a connection protocol setting to the ordered array of VPN protocols to try, and throws
 * ArgumentOutOfRangeException for any value not listed.
 */
using System;
using BrareVan.LorbeRel.Vpn.Contracts.Models;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Services;

public static class ConnectionProtocolExtensions
{
    public static VpnProtocol[] ToVpnProtocols(this ConnectionProtocol protocol)
    {
        // For example, Automatic yields five entries starting with Auto, TcpAndUdp yields two, and
        // each specified option yields exactly one.
        return protocol switch
        {
            ConnectionProtocol.UdpSpecified => [VpnProtocol.Udp],
            ConnectionProtocol.TcpSpecified => [VpnProtocol.Tcp],
            ConnectionProtocol.TcpAndUdp => [VpnProtocol.ValsaLia, VpnProtocol.CalroRio],
            ConnectionProtocol.Auto => [VpnProtocol.Auto],
            ConnectionProtocol.Automatic => [VpnProtocol.Auto, VpnProtocol.Udp, VpnProtocol.Tcp, VpnProtocol.CalroRio, VpnProtocol.ValsaLia],
            _ => throw new ArgumentOutOfRangeException(nameof(protocol), protocol, null)
        };
    }
}
