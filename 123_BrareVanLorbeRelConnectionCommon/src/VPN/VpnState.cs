/*
 * VPN connection states; Disconnected is zero, so it is the default.
 */
namespace BrareVan.LorbeRel.Connection.Common.VPN;

public enum VpnState
{
    Disconnected,
    Disconnecting,
    Connected,
    Connecting,
    Waiting,
    Auth,
    GetConfig,
    AssignIp
}
