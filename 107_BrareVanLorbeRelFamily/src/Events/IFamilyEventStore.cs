/*
 * Per-user queue of family events; Prune and Clear return counts of removed entries.
 */
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Family.Events;

internal interface IFamilyEventStore
{
    void Add(int userId, QueuedFamilyEvent queuedEvent, DateTimeOffset queuedAt);
    IReadOnlyList<QueuedFamilyEvent> Get(int userId);
    int Prune(DateTimeOffset notBefore);
    void Remove(IEnumerable<Guid> ids);
    int Clear(int userId);
}
