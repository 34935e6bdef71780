/*
 * Pairs a VPN connection state with a timestamp as one heartbeat record, and lists the states a
 * heartbeat can report.
 */
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Data;

public sealed record VpnStateHeartbeatDto(VpnState VpnState, DateTimeOffset TimestampUtc);

[SuppressMessage(
    "StyleCop.CSharp.ReadabilityRules",
    "SA1402:File may only contain a single type",
    Justification = "Tightly coupled classes.")]
public enum VpnState
{
    Disconnected,
    Disconnecting,
    Connected,
    Connecting,
    Waiting,
    Auth,
    GetConfig,
    AssignIp,
}
