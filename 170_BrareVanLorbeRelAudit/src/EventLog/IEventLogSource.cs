/*
 * Contract that reads system power events since an oldest time, given which event ids mean system
 * up and which mean down.
 */
using System.Collections.Generic;
using System;
using BrareVan.LorbeRel.Audit.Models;

namespace BrareVan.LorbeRel.Audit.EventLog
{
    public interface IEventLogSource
    {
        IEnumerable<SystemPowerEvent> ReadSystemPowerEvents(
            IList<EventLogEventId> eventIdsForSystemUp,
            IList<EventLogEventId> eventIdsForSystemDown,
            DateTime oldestEventTime);
    }
}
