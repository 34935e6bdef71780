/*
 * Defines notification values for changing the connection protocol; each predefined instance
 * carries its own field name as the Protocol string, so Auto holds "Auto".
 */
namespace BrareVan.LorbeRel.Connection.Contracts.Notifications;

public record struct ChangeConnectionProtocol(string Protocol)
{
    public static readonly ChangeConnectionProtocol CalroRio_Tcp = new(nameof(CalroRio_Tcp));
    public static readonly ChangeConnectionProtocol Openvpn_Udp_XorUdp = new(nameof(Openvpn_Udp_XorUdp));
    public static readonly ChangeConnectionProtocol Openvpn_Tcp_XorTcp = new(nameof(Openvpn_Tcp_XorTcp));
    public static readonly ChangeConnectionProtocol Valsalia_Udp = new(nameof(Valsalia_Udp));
    public static readonly ChangeConnectionProtocol Auto = new(nameof(Auto));
}

/// <summary>
/// Carries no data, so every instance equals every other and only the type carries meaning.
/// </summary>
public record struct ChangeProtocolToUdp;
