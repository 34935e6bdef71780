/*
 * Decorates an IAuditEventsRepository so that each write, Create or the bulk Update, is followed
 * by a full read of the events. Those events are ordered by TimeStamp and handed to
 * MakeAuditSnapshot with the AuditEventsTableLogger logger. Reads and WaitForDataLoaded are
 * forwarded unchanged.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Audit.Common;
using BrareVan.LorbeRel.Audit.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Audit.Repository;

public class AuditEventsRepositoryDecorator : AuditRepositoryLogger, IAuditEventsRepository
{
    private readonly IAuditEventsRepository _auditEventsRepository;
    private readonly ILogger _auditEventsTableLog;

    public AuditEventsRepositoryDecorator(IAuditEventsRepository auditEventsRepository, ILoggerFactory loggerFactory)
    {
        _auditEventsRepository = auditEventsRepository;
        _auditEventsTableLog = loggerFactory.CreateLogger("AuditEventsTableLogger");
    }

    public AuditEvent[] GetAll()
    {
        return _auditEventsRepository.GetAll();
    }

    public AuditEvent GetLast()
    {
        return _auditEventsRepository.GetLast();
    }

    public AuditEvent GetLast(Func<AuditEvent, bool> searchPredicate)
    {
        return _auditEventsRepository.GetLast(searchPredicate);
    }

    public AuditEvent[] GetSince(DateTime since)
    {
        return _auditEventsRepository.GetSince(since);
    }

    public void Update(IEnumerable<AuditEvent> newEventsToInsert, EventSource deleteAllBySource, DateTime deleteAllOlderThen)
    {
        _auditEventsRepository.Update(newEventsToInsert, deleteAllBySource, deleteAllOlderThen);
        // The inner Update's delete-then-insert runs first, so the snapshot shows the table after
        // the deleted rows are gone and the new batch is added. If the inner call throws, no
        // snapshot is taken.
        MakeAuditSnapshot(_auditEventsRepository.GetAll().OrderBy(e => e.TimeStamp), _auditEventsTableLog);
    }

    public void Create(AuditEvent connectionEvent)
    {
        _auditEventsRepository.Create(connectionEvent);
        MakeAuditSnapshot(_auditEventsRepository.GetAll().OrderBy(e => e.TimeStamp), _auditEventsTableLog);
    }

    public Task WaitForDataLoaded()
    {
        return _auditEventsRepository.WaitForDataLoaded();
    }
}
