namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Messages;

/// <summary>
/// An event to notify clients to store the VPN state heartbeat at the time of issuing the event.
/// </summary>
public record struct PeriodicVpnStateHeartbeatEvent();
