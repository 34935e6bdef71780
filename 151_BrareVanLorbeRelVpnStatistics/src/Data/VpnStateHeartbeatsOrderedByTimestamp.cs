namespace BrareVan.LorbeRel.Vpn.Statistics.Data;

/// <summary>
/// Represents a collection of VPN state heartbeats ordered by timestamp.
/// </summary>
/// <param name="ThisWeek">An array of VPN state heartbeats for the current week.</param>
/// <param name="PreviousWeek">An array of VPN state heartbeats for the previous week.</param>
/// <param name="Rest">An array of VPN state heartbeats for the rest of the time.</param>
public sealed record VpnStateHeartbeatsOrderedByTimestamp(
    VpnStateHeartbeat[] ThisWeek,
    VpnStateHeartbeat[] PreviousWeek,
    VpnStateHeartbeat[] Rest);
