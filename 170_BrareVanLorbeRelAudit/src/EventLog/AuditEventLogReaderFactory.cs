/*
 * Creates readers over the System log, and hands each one the oldest event time to keep and the
 * factory's shared crash reporting.
 */
using System;
using LorbeRel.Core.Interfaces.ErrorHandling;

namespace BrareVan.LorbeRel.Audit.EventLog;

internal class AuditEventLogReaderFactory : IAuditEventLogReaderFactory
{
    private readonly ICrashReporting _crashReporting;

    public AuditEventLogReaderFactory(ICrashReporting crashReporting)
    {
        _crashReporting = crashReporting;
    }

    public IEventLogReader Create(DateTime oldestEventTime)
    {
        return new AuditEventLogReader(oldestEventTime, _crashReporting);
    }
}
