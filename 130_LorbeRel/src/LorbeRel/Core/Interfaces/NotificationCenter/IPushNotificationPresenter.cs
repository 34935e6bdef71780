using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Interfaces.NotificationCenter;

public interface IPushNotificationPresenter
{
    Task ProcessNotification(NotificationCenterPayload payload,
        NotificationAnalyticsEvent? toastActivatedAnalyticsEvent = null,
        NotificationAnalyticsEvent? actuallyPresentedAnalyticsEvent = null,
        NotificationAnalyticsEvent? defaultActionEventData = null,
        NotificationAnalyticsEvent? actionButtonEventData = null);
}
