using System.Threading.Tasks;
using BrareVan.Communication.Pipes;
using LorbeRel.ServiceProxy.Events;

namespace LorbeRel.Service.Events;

public sealed class WinServiceEventsGrpc : IEventsGrpc
{
    private readonly EventsManager _eventsManager;

    public WinServiceEventsGrpc(EventsManager eventsManager)
    {
        _eventsManager = eventsManager;
    }

    /// <summary>
    /// The save runs synchronously; the await only makes the method return a completed task.
    /// </summary>
    public async Task SaveEvent(string eventJson, string eventType)
    {
        _eventsManager.SaveEvent(eventJson, eventType);
        await Task.CompletedTask;
    }

    public async Task SaveUnprocessedEvent(string eventJson)
    {
        _eventsManager.SaveUnprocessedEvent(eventJson);
        await Task.CompletedTask;
    }

    /// <summary>
    /// Only this call awaits real asynchronous work from the events manager. The other members wrap
    /// synchronous calls.
    /// </summary>
    public async Task<string[]> GetEvents(string eventType) => await _eventsManager.GetEvents(eventType);

    public async Task<string[]> GetUnprocessedEvents() => await Task.FromResult(_eventsManager.GetUnprocessedEvents());

    public async Task ClearUnprocessedEvents()
    {
        _eventsManager.ClearUnprocessedEvents();
        await Task.CompletedTask;
    }
}
