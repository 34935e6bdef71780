/*
 * Per-connection record within a flow, where the id, timestamps and retry sequence are init-only
 * while the established flag and retry cycle stay settable.
 */
using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;

public class ConnectionContextResponse
{
    public Guid Id { get; init; }
    public Guid RecommendationCorrelationId { get; init; }
    public DateTime CreatedAt { get; init; }
    public bool IsConnectionEstablished { get; set; }
    public int RetryCycle { get; set; }
    public bool IsFirstConnectionAfterSuccess { get; init; }
    public VpnProtocol[] RetrySequence { get; init; } = [];
    /// <summary>
    /// Starts empty rather than null, and being keyed by step it holds at most one timing per step.
    /// </summary>
    public Dictionary<ConnectionStep, TimeToConnectStepTiming> TimeToConnectSteps { get; init; } = new();
}
