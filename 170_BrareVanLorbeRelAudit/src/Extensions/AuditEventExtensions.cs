using BrareVan.LorbeRel.Audit.Models;

namespace BrareVan.LorbeRel.Audit.Extensions;

internal static class AuditEventExtensions
{
    /// <summary>
    ///     Alternative to Equals implementation
    ///     New events (start sessions) have new ConnectionID, so Logs updated by LiteDB.Linq .Equals are inaccurate
    /// </summary>
    internal static bool IsEqualEvent(this AuditEvent auditEvent, AuditEvent otherEvent)
    {
        // SessionId and Updated are ignored. DateTime == compares ticks only, so equal ticks with
        // a different Kind still match.
        return otherEvent is not null &&
            auditEvent.State == otherEvent.State &&
            auditEvent.AuditTarget == otherEvent.AuditTarget &&
            auditEvent.TimeStamp == otherEvent.TimeStamp &&
            auditEvent.Source == otherEvent.Source;
    }
}
