/*
 * Serializes events and stores them as unprocessed events through EventsManager. Save uses plain
 * serialization for Event types, while SaveMediatorEvent uses the type-envelope serializer for
 * IEvent payloads. Both pass CancellationToken.None and return a completed task, so callers can
 * neither cancel nor wait on the stored write.
 */
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Infrastructure.EventSourcing.Models;
using LorbeRel.Infrastructure.EventSourcing;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Service.Events;

internal class EventStore : IEventStore
{
    private readonly EventsManager _eventsManager;
    private readonly IEventSerializer _eventSerializer;

    public EventStore(EventsManager eventsManager, IEventSerializer eventSerializer)
    {
        _eventsManager = eventsManager;
        _eventSerializer = eventSerializer;
    }

    public Task Save<T>(T @event) where T : Event
    {
        var data = _eventSerializer.Serialize(@event);
        _eventsManager.SaveUnprocessedEvent(new SaveUnprocessedEvents(data), CancellationToken.None);

        return Task.CompletedTask;
    }

    public Task SaveMediatorEvent<T>(T @event) where T : IEvent
    {
        var data = _eventSerializer.SerializeWithTypeEnvelope(@event);
        _eventsManager.SaveUnprocessedEvent(new SaveUnprocessedEvents(data), CancellationToken.None);

        return Task.CompletedTask;
    }
}
