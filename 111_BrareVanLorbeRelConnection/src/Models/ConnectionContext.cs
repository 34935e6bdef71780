/*
 * Holds the state of one connection attempt and stamps its UTC creation time on construction. Step
 * timings sit in a concurrent dictionary keyed by step, so several threads can record them.
 */
using System;
using System.Collections.Concurrent;
using BrareVan.LorbeRel.Connection.Contracts.Enums;
using BrareVan.LorbeRel.Connection.Contracts.Models;
using VpnProtocol = LorbeRel.Core.Models.Vpn.VpnProtocol;

namespace BrareVan.LorbeRel.Connection.Models;

internal class ConnectionContext
{
    public Guid Id { get; init; }
    public DateTime CreatedAt { get; } = DateTime.UtcNow;
    public VpnProtocol? Protocol { get; init; }
    public bool IsConnectionEstablished { get; set; }
    public ConcurrentDictionary<ConnectionStep, TimeToConnectStepTiming> TimeToConnectSteps { get; } = new();
    public VpnProtocol[] RetrySequence { get; set; } = [];
}
