/*
 * Lists VPN connection states, each pinned to an explicit integer from 0 to 7.
 */
namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Storage.Data;

public enum VpnState
{
    Disconnected = 0,
    Disconnecting = 1,
    Connected = 2,
    Connecting = 3,
    Waiting = 4,
    Auth = 5,
    GetConfig = 6,
    AssignIp = 7,
}
