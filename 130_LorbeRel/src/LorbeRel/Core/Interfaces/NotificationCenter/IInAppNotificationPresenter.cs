using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Interfaces.NotificationCenter;

public interface IInAppNotificationPresenter
{
    Task ProcessNotification(NotificationCenterPayload payload);
}
