/*
 * Declares storage that records VPN state heartbeats as a history, which callers can read back in
 * full or by latest entry, and prune by age.
 */
using System;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Storage.Data;

namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Storage;

internal interface IVpnStateHeartbeatRepository
{
    void AddHeartbeatToHistory(VpnState currentVpnState);

    VpnStateHeartbeatEntity[] GetHeartbeatHistory();

    VpnStateHeartbeatEntity? GetLastHeartbeat();

    void DeleteOlderThan(TimeSpan olderThan);
}
