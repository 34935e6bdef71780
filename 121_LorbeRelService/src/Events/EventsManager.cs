/*
 * Exposes the event store over a pub/sub command and query channel. The constructor registers
 * three command handlers and two query handlers, and Dispose removes the same five registrations.
 * Typed events go through the EventsDictionary under an async lock because its dictionary is not
 * thread-safe. Unprocessed events rely on the dictionary's concurrent queue and skip the lock.
 * Each event type keeps at most its last six payloads.
 */
using System;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Common.Concurrency;
using LorbeRel.Infrastructure.EventSourcing.Models;

namespace LorbeRel.Service.Events;

public class EventsManager : IDisposable
{
    /// <summary>
    /// This cap is passed to EventsDictionary, so a seventh SaveEvent for one type evicts that
    /// type's oldest payload.
    /// </summary>
    private const int EventStoreCount = 6;
    private readonly ICommandTarget _commandTarget;
    private readonly IQuery _query;
    private readonly EventsDictionary _eventsDictionary = new(EventStoreCount);
    private readonly AsyncLock _lock = new();

    public EventsManager(
        IQuery query,
        ICommandTarget commandTarget)
    {
        _commandTarget = commandTarget;
        _query = query;

        commandTarget.Add<ClearUnprocessedEvents>(ClearUnprocessedEvents);
        commandTarget.Add<SaveUnprocessedEvents>(SaveUnprocessedEvent);
        commandTarget.Add<SaveEvent>(SaveEvent);

        query.TryRegister<UnprocessedEventsRequest, UnprocessedEventsResponse>(GetUnprocessedEvents);
        query.TryRegister<EventsRequest, EventsResponse>(GetEvents);
    }

    public void Dispose()
    {
        _commandTarget.Remove<ClearUnprocessedEvents>();
        _commandTarget.Remove<SaveUnprocessedEvents>();
        _commandTarget.Remove<SaveEvent>();

        _query.Unregister<UnprocessedEventsRequest, UnprocessedEventsResponse>();
        _query.Unregister<EventsRequest, EventsResponse>();
    }

    internal async Task SaveEvent(SaveEvent command, System.Threading.CancellationToken ct)
    {
        // Serialized with GetEvents so a read never sees the list mid-append or mid-eviction.
        using var _ = await _lock.LockAsync();
        _eventsDictionary.Add(command.EventType, command.EventJson);
    }

    internal async Task<EventsResponse> GetEvents(EventsRequest request)
    {
        using var _ = await _lock.LockAsync();
        return new EventsResponse(_eventsDictionary.GetEvents(request.EventType));
    }

    public Task SaveUnprocessedEvent(SaveUnprocessedEvents request, System.Threading.CancellationToken ct)
    {
        // No lock is needed because the queue is concurrent; it has no size cap, so payloads stay
        // until ClearUnprocessedEvents runs.
        _eventsDictionary.AddUnprocessedEvent(request.EventJson);
        return Task.CompletedTask;
    }

    internal Task ClearUnprocessedEvents(ClearUnprocessedEvents _1, System.Threading.CancellationToken _2)
    {
        _eventsDictionary.ClearUnprocessedEvents();
        return Task.CompletedTask;
    }

    internal Task<UnprocessedEventsResponse> GetUnprocessedEvents(UnprocessedEventsRequest request)
    {
        return Task.FromResult(new UnprocessedEventsResponse(_eventsDictionary.GetUnprocessedEvents()));
    }
}
