using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Interfaces.MessageQueue;

public interface IMessageCenter
{
    Task PublishToMessageCenter<TEventBase>(TEventBase eventItem) where TEventBase : Event;

    Task PublishToMessageCenter<TEventBase>(TEventBase eventItem, Guid sessionId, Guid connectionSessionId = default) where TEventBase : Event;
}
