/*
 * Exposes event storage over the pipe transport by wrapping each call's arguments in a request or
 * command record and passing it to the shared EventsManager. Every call passes a default
 * cancellation token, so no call can be cancelled from this side. Both read methods return only
 * the Events array of the manager's response.
 */
using System.Threading.Tasks;
using BrareVan.Communication.Pipes;
using LorbeRel.Infrastructure.EventSourcing.Models;
using LorbeRel.ServiceProxy.Events;

namespace LorbeRel.Service.Events;

public sealed class WinServiceEventsGrpc : IEventsGrpc, IServe<IEventsGrpc>
{
    private readonly EventsManager _eventsManager;

    public WinServiceEventsGrpc(EventsManager eventsManager)
    {
        _eventsManager = eventsManager;
    }

    public async Task SaveEvent(string eventJson, string eventType)
    {
        // The record takes the event type first and the JSON second, the reverse of this method's
        // parameter order.
        await _eventsManager.SaveEvent(new SaveEvent(eventType, eventJson), default);
    }

    public async Task SaveUnprocessedEvent(string eventJson)
    {
        await _eventsManager.SaveUnprocessedEvent(new SaveUnprocessedEvents(eventJson), default);
    }

    public async Task<string[]> GetEvents(string eventType) => (await _eventsManager.GetEvents(new EventsRequest(eventType))).Events;

    public async Task<string[]> GetUnprocessedEvents() => (await _eventsManager.GetUnprocessedEvents(new UnprocessedEventsRequest())).Events;

    public async Task ClearUnprocessedEvents()
    {
        await _eventsManager.ClearUnprocessedEvents(new ClearUnprocessedEvents(), default);
    }
}
