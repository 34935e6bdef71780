using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Data;

namespace BrareVan.LorbeRel.Vpn.Statistics.Data;

/// <summary>
/// A record class representing the VPN state heartbeat used in the VPN statistics feature.
/// </summary>
/// <param name="VpnState">The state of the VPN connection.</param>
/// <param name="TimestampLocalTime">The timestamp indicating the local time.</param>
public sealed record VpnStateHeartbeat(VpnState VpnState, DateTime TimestampLocalTime);
