/*
 * Records one step of a connection's progress with its time span; being a struct, fields left
 * unset default to Guid.Empty, DateTime.MinValue and a null StartStep.
 */
#region

using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using System;

#endregion

#nullable enable
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;

public record struct ConnectionFlowProgressed
{
    public Guid ConnectionId { get; init; }

    public ConnectionStep Step { get; init; }

    public bool UsePreviousStepOrInitTime { get; init; }

    public ConnectionStep? StartStep { get; init; }

    public DateTime StartTimestamp { get; init; }

    public DateTime EndTimestamp { get; init; }
}
