using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Messages.InAppNotifications;

public record InAppNotificationShown(
    InAppNotificationData NotificationData,
    InAppInteractiveNotificationClickedSource Source,
    TimeSpan NotificationAge) : IBaseEvent;

public record InAppInteractiveNotificationClicked : IBaseEvent
{
    public InAppInteractiveNotificationClicked(
        InAppNotificationData notificationData,
        InAppInteractiveNotificationClickedSource clickedSource,
        TimeSpan activeTime,
        InAppNotificationAction? action = null)
    {
        NotificationData = notificationData;
        ClickedSource = clickedSource;
        ActiveTime = activeTime;
        Action = action;
    }

    public InAppNotificationData NotificationData { get; }

    public InAppInteractiveNotificationClickedSource ClickedSource { get; }

    public TimeSpan ActiveTime { get; }

    public InAppNotificationAction? Action { get; }
}

public record NotificationCenterInteractiveNotificationButtonClicked(
    string AnalyticsKey,
    InAppNotificationData NotificationData,
    InAppInteractiveNotificationClickedSource ClickedSource,
    TimeSpan ActiveTime,
    InAppNotificationAction Action) : IBaseEvent;

public record InAppNotificationDetailsClosed(InAppNotificationData NotificationData, TimeSpan ActiveTime) : IBaseEvent;

public record InAppNotificationDetailsRequested(InAppNotificationData Notification) : IUiEvent;

public record InAppNotificationPreviewRequestedMessage(InAppNotificationData NotificationData) : IUiEvent;

public record NewInAppNotificationAddedMessage(InAppNotificationData InAppNotification) : IUiEvent;
