using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Interfaces.NotificationCenter;

public interface INotificationProcessor
{
    bool CanProcess(NotificationCenterPayload payload);

    Task Process(NotificationCenterPayload payload);
}
