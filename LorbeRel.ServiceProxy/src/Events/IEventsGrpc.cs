namespace LorbeRel.ServiceProxy.Events;

public interface IEventsGrpc
{
    Task SaveEvent(string eventJson, string eventType);
    Task SaveUnprocessedEvent(string eventJson);
    Task<string[]> GetEvents(string eventType);
    Task<string[]> GetUnprocessedEvents();
    Task ClearUnprocessedEvents();
}
