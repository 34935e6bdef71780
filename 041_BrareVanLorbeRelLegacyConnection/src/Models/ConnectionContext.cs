/*
 * Holds the state of one connection attempt: per-step timings in a thread-safe dictionary keyed by
 * ConnectionStep, the retry cycle and protocol retry sequence, and flags for establishment and for
 * the first connection after a success.
 */
using System.Collections.Concurrent;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models;
using LorbeRel.Core.Models.Vpn;
using VpnProtocol = LorbeRel.Core.Models.Vpn.VpnProtocol;

namespace BrareVan.LorbeRel.LegacyConnection.Models;

internal class ConnectionContext
{
    public Guid Id { get; init; }

    public Guid RecommendationCorrelationId { get; set; }

    public VpnProtocol? Protocol { get; init; }

    public ConcurrentDictionary<ConnectionStep, TimeToConnectStepTiming> TimeToConnectSteps { get; } = new();

    /// <summary>
    /// Captured once in UTC when the object is constructed, not when the connection is made.
    /// </summary>
    public DateTime CreatedAt { get; } = DateTime.UtcNow;

    public bool IsConnectionEstablished { get; set; }

    public int RetryCycle { get; set; }

    public bool IsFirstConnectionAfterSuccess { get; init; }

    public VpnProtocol[] RetrySequence { get; set; } = [];
}
