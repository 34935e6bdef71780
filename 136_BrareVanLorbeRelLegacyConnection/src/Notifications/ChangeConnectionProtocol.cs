/*
 * Names the protocol choices for a connection as record struct values that wrap a string, so two
 * instances with the same Protocol text compare equal; ChangeProtocolToUdp carries no data at all.
 */
using MediatR;

#nullable enable
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;

public record struct ChangeConnectionProtocol(string Protocol)
{
    public static readonly ChangeConnectionProtocol CalroRio_Tcp = new("CalroRio_Tcp");
    public static readonly ChangeConnectionProtocol Openvpn_Udp_XorUdp = new("Openvpn_Udp_XorUdp");
    public static readonly ChangeConnectionProtocol Openvpn_Tcp_XorTcp = new("Openvpn_Tcp_XorTcp");
    public static readonly ChangeConnectionProtocol Valsalia_Udp = new("Valsalia_Udp");
    public static readonly ChangeConnectionProtocol Auto = new("Auto");
}

public record struct ChangeProtocolToUdp;
