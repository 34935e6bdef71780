/*
 * Record struct with no fields, so its type alone marks a request for VPN state heartbeats.
 */
namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Messages;

public record struct VpnStateHeartbeatsQuery();
