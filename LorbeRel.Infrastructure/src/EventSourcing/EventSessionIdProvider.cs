using System.Collections.Concurrent;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Infrastructure.EventSourcing;

/// <summary>One session id per source for the life of the service, made on first use.</summary>
public class EventSessionIdProvider : IEventSessionIdProvider
{
    private readonly ConcurrentDictionary<EventSessionIdSource, Guid> _ids = new();

    public Guid GetEventSessionId(EventSessionIdSource eventSessionIdSource) =>
        _ids.GetOrAdd(eventSessionIdSource, _ => Guid.NewGuid());
}
