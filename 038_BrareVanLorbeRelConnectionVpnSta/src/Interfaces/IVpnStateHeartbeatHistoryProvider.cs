/*
 * Contract for reading stored VPN state heartbeats, either the full history as an array or only
 * the most recent entry.
 */
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Data;

namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Interfaces;

public interface IVpnStateHeartbeatHistoryProvider
{
    VpnStateHeartbeatDto[] GetHeartbeatHistory();
    VpnStateHeartbeatDto GetLastHeartbeat();
}
