/*
 * Snapshot of one connection context: its id, creation time, whether it connected, per-step
 * timings and the protocol retry order.
 */
using System;
using System.Collections.Generic;

#nullable enable
namespace BrareVan.LorbeRel.Connection.Contracts.Responses;

public class ConnectionContextResponse
{
    public Guid Id { get; init; }
    public DateTime CreatedAt { get; init; }
    public bool IsConnectionEstablished { get; set; }
    /// <summary>
    /// Keyed by step, so each step holds at most one timing and starts empty.
    /// </summary>
    public Dictionary<Enums.ConnectionStep, Models.TimeToConnectStepTiming> TimeToConnectSteps { get; init; }
        = new Dictionary<Enums.ConnectionStep, Models.TimeToConnectStepTiming>();
    public Enums.VpnProtocol[] RetrySequence { get; init; } = Array.Empty<Enums.VpnProtocol>();
}
