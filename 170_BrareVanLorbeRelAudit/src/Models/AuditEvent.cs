/*
 * Records one activity state change for an audit target, with its source, timestamp and session
 * id. The shorter constructor stamps Updated with the current UTC time. As a record it compares by
 * all property values, Updated and SessionId included, while ToString leaves SessionId out.
 */
using System;

namespace BrareVan.LorbeRel.Audit.Models;

public record AuditEvent
{
    public AuditEvent(
        DateTime timeStamp,
        ActivityState state,
        AuditTarget auditTarget,
        EventSource source,
        DateTime updated,
        Guid sessionId)
    {
        TimeStamp = timeStamp;
        State = state;
        Source = source;
        AuditTarget = auditTarget;
        Updated = updated;
        SessionId = sessionId;
    }

    public AuditEvent(
        DateTime timeStamp,
        ActivityState state,
        AuditTarget auditTarget,
        EventSource source,
        Guid sessionId) :
        this(timeStamp, state, auditTarget, source, DateTime.UtcNow, sessionId)
    {
    }

    public DateTime TimeStamp { get; set; }
    public ActivityState State { get; set; }
    public AuditTarget AuditTarget { get; set; }
    public EventSource Source { get; set; }
    public DateTime? Updated { get; internal set; }
    public Guid SessionId { get; internal set; }

    public override string ToString()
    {
        return $"{{{TimeStamp}, {State}, {AuditTarget}, {Source}, {Updated}}}";
    }
}
