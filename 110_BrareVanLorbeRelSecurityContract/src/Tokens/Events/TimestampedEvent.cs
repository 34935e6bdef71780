using System;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Security.Contracts.Tokens.Events;

/// <summary>
/// Base for the token events that carry a creation time (UTC).
/// </summary>
public record TimestampedEvent : IBaseEvent
{
    public DateTimeOffset Timestamp { get; } = DateTimeOffset.UtcNow;
}
