using BrareVan.LorbeRel.Family.Storage;
using SQLite;

namespace BrareVan.LorbeRel.Family.Events;

/// <summary>
/// Keeps queued events in the family database, one row per event.
/// </summary>
internal sealed class FamilyEventStore : IFamilyEventStore
{
    private readonly FamilyDatabase _database;

    public FamilyEventStore(FamilyDatabase database)
    {
        _database = database;
    }

    public void Add(int userId, QueuedFamilyEvent queuedEvent, DateTimeOffset queuedAt)
    {
        Run(connection => connection.Insert(new EventRow
        {
            Id = queuedEvent.Id.ToString(),
            UserId = userId,
            Identifier = queuedEvent.Event.Identifier.ToString(),
            OccurredAt = queuedEvent.Event.OccurredAt.UtcTicks,
            Count = queuedEvent.Event.Count,
            QueuedAt = queuedAt.UtcTicks
        }), 0, "queue a family event");
    }

    public IReadOnlyList<QueuedFamilyEvent> Get(int userId)
    {
        // Rows whose identifier no longer parses are skipped.
        return Run<IReadOnlyList<QueuedFamilyEvent>>(
            connection => connection.Table<EventRow>()
                .Where(row => row.UserId == userId)
                .OrderBy(row => row.QueuedAt)
                .ToList()
                .Where(row => Enum.TryParse<FamilyEventIdentifier>(row.Identifier, out var identifier) && Enum.IsDefined(identifier))
                .Select(row => new QueuedFamilyEvent(Guid.Parse(row.Id), new FamilyEvent(
                    Enum.Parse<FamilyEventIdentifier>(row.Identifier),
                    new DateTimeOffset(row.OccurredAt, TimeSpan.Zero),
                    row.Count)))
                .ToList(),
            Array.Empty<QueuedFamilyEvent>(),
            "read the queued family events");
    }

    public int Prune(DateTimeOffset notBefore)
    {
        var ticks = notBefore.UtcTicks;
        return Run(connection => connection.Table<EventRow>().Delete(row => row.QueuedAt < ticks), 0,
            "prune the queued family events");
    }

    public void Remove(IEnumerable<Guid> ids)
    {
        var keys = ids.Select(id => id.ToString()).ToList();
        Run(connection => connection.Table<EventRow>().Delete(row => keys.Contains(row.Id)), 0,
            "remove sent family events");
    }

    public int Clear(int userId)
    {
        return Run(connection => connection.Table<EventRow>().Delete(row => row.UserId == userId), 0,
            "clear the queued family events");
    }

    private T Run<T>(Func<SQLiteConnection, T> action, T fallback, string description)
    {
        return _database.Run<EventRow, T>(action, fallback, description);
    }

    [Table("QueuedEvents")]
    private sealed class EventRow
    {
        [PrimaryKey]
        public string Id { get; set; } = string.Empty;

        [Indexed]
        public int UserId { get; set; }

        public string Identifier { get; set; } = string.Empty;

        public long OccurredAt { get; set; }

        public int? Count { get; set; }

        public long QueuedAt { get; set; }
    }
}
