/*
 * Creates disposable event log readers for an oldest event time; readers return records through
 * ReadEvent.
 */
using System;

namespace BrareVan.LorbeRel.Audit.EventLog
{
    public interface IAuditEventLogReaderFactory
    {
        IEventLogReader Create(DateTime oldestEventTime);
    }

    public interface IEventLogReader : IDisposable
    {
        AuditEventRecord ReadEvent();
    }
}
