/*
 * Data records for audit output: a log entry snapshot with message, exception details and string
 * properties, and a user-journey interaction made of a timestamp and an event name.
 */
using System;
using System.Collections.Generic;

namespace BrareVan.Infrastructure.Logging.Audit.Events;

public sealed record AuditLogGenerated
{
    public AuditLogGenerated()
    {
        Properties = new Dictionary<string, string>();
    }

    public string? Message { get; set; }
    public string? Stacktrace { get; set; }
    public string? ExceptionMessage { get; set; }
    public string? ExceptionType { get; set; }
    public DateTimeOffset Timestamp { get; set; }
    public Dictionary<string, string> Properties { get; set; }

    public void AddProperty(string key, string value)
    {
        // The indexer overwrites an existing key instead of throwing, so the last value wins.
        Properties[key] = value;
    }
}

public readonly record struct UserJourneyInteractionGenerated
{
    public required DateTimeOffset Timestamp { get; init; }
    public required string EventName { get; init; }
}
