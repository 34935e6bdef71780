/*
 * Walks a queue of audit events in the order given, pairing each Active (connection) event with a
 * directly following Inactive (disconnection) event. Callers loop on CanGetNext and GetNextPair.
 * Each call consumes one or two events from the shared queue until it is empty.
 */
using System.Collections;
using BrareVan.LorbeRel.Audit.Models;

namespace BrareVan.LorbeRel.Audit.Calculation.Connection;

public class EventsFinder
{
    private Queue _auditEvents;

    public EventsFinder(AuditEvent[] events)
    {
        _auditEvents = new Queue(events);
    }

    public bool CanGetNext()
    {
        return _auditEvents.Count > 0;
    }

    /// <summary>
    /// Example: [Active a, Inactive b, Inactive c, Active d] yields (a, b), then (null, c), then
    /// (d, null). An empty queue yields (null, null).
    /// </summary>
    public (AuditEvent? connectionEvent, AuditEvent? disconnectionEvent) GetNextPair()
    {
        AuditEvent? connectionEvent = null;
        AuditEvent? disconnectionEvent = null;

        if (CanGetNext())
        {
            var firstEvent = _auditEvents.Dequeue() as AuditEvent;

            if (firstEvent?.State == ActivityState.Active)
            {
                connectionEvent = firstEvent;
            }

            if (firstEvent is not null && firstEvent.State == ActivityState.Inactive)
            {
                disconnectionEvent = firstEvent;
            }
        }

        if (CanGetNext())
        {
            var nextEvent = _auditEvents.Peek() as AuditEvent;

            // The disconnectionEvent check stops a lone Inactive first event from also consuming
            // the next Inactive one. A following Active event stays queued for the next call.
            if (nextEvent is not null && nextEvent.State == ActivityState.Inactive && disconnectionEvent is null)
            {
                var secondEvent = _auditEvents.Dequeue() as AuditEvent;

                if (secondEvent is not null && secondEvent.State == ActivityState.Inactive)
                {
                    disconnectionEvent = secondEvent;
                }
            }
        }

        return (connectionEvent, disconnectionEvent);
    }
}
