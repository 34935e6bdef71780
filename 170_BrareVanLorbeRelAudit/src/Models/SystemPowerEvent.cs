/*
 * Describes one power status change with its creation time and event-log id, all set only at
 * initialization.
 */
using System;

namespace BrareVan.LorbeRel.Audit.Models;

public class SystemPowerEvent
{
    public DateTime Created { get; init; }
    public SystemPowerStatus Status { get; init; }
    public EventLogEventId EventLogEventId { get; init; }

    public override string ToString()
    {
        return $"{{{Created}, {Status}, {EventLogEventId}}}";
    }
}
