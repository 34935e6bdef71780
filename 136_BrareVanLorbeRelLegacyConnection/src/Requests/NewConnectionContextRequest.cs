/*
 * Immutable parameters for a new connection context: a flow id, an optional protocol that is null
 * when unset, three boolean flags defaulting to false, and a retry cycle defaulting to zero.
 */
using LorbeRel.Core.Models.Vpn;
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
public readonly struct NewConnectionContextRequest
{
    public Guid ConnectionFlowId { get; init; }
    public VpnProtocol? Protocol { get; init; }
    public bool FromNoNet { get; init; }
    public bool FromBrokenTunnel { get; init; }
    public bool IsNetworkReset { get; init; }
    public int RetryCycle { get; init; }
}
