using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Interfaces.Events;

public interface IEventSessionIdProvider
{
    Guid GetEventSessionId(EventSessionIdSource eventSessionIdSource);
}
