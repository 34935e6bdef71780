/*
 * Storage contract for audit events: create one, batch update with deletion by source and age,
 * read all, those since a time, or the last one, optionally matching a predicate, and await data
 * loading.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Audit.Models;

namespace BrareVan.LorbeRel.Audit.Repository;

public interface IAuditEventsRepository
{
    AuditEvent[] GetAll();
    AuditEvent? GetLast();
    AuditEvent? GetLast(Func<AuditEvent, bool> searchPredicate);
    AuditEvent[] GetSince(DateTime since);
    void Update(IEnumerable<AuditEvent> newEventsToInsert, EventSource deleteAllBySource, DateTime deleteAllOlderThen);
    void Create(AuditEvent connectionEvent);
    Task WaitForDataLoaded();
}
