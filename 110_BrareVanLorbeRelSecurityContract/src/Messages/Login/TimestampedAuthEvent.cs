/*
 * Base record for authentication events; each instance records the UTC time at which it was
 * created.
 */
using System;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public record TimestampedAuthEvent : IBaseEvent
{
    public DateTimeOffset Timestamp { get; } = DateTimeOffset.UtcNow;
}
