using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Interfaces.Bus;

public interface IMessagingBus
{
    Task RaiseEvent<T>(T @event) where T : Event;

    Task RaiseEvent<T>(T @event, Guid sessionId, Guid connectionSessionID = new Guid()) where T : Event;

    Task RaiseEvent<T>(T @event, EventSessionIdSource eventSessionIdSource, Guid connectionSessionID = new Guid()) where T : Event;
}
