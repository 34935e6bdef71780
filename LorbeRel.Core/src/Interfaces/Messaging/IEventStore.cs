using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Interfaces.Messaging;

public interface IEventStore
{
    Task Save<T>(T @event) where T : Event;

    Task SaveMediatorEvent<T>(T @event) where T : IEvent;
}
