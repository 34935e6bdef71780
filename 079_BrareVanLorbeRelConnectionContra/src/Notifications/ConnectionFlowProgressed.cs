/*
 * Reports that one connection, found by its ID, reached a step, with start and end timestamps.
 */
using System;
using BrareVan.LorbeRel.Connection.Contracts.Enums;

namespace BrareVan.LorbeRel.Connection.Contracts.Notifications;

public record struct ConnectionFlowProgressed
{
    public Guid ConnectionId { get; init; }
    public ConnectionStep Step { get; init; }
    public bool UsePreviousStepOrInitTime { get; init; }
    /// <summary>
    /// Nullable, so a notification may name no starting step at all.
    /// </summary>
    public ConnectionStep? StartStep { get; init; }
    public DateTime StartTimestamp { get; init; }
    public DateTime EndTimestamp { get; init; }
}
