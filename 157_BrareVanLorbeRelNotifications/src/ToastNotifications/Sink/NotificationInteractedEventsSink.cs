using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;

namespace LorbeRel.Application.Services.ToastNotifications;

/// <summary>
/// Tells its listeners about every toast that was shown.
/// </summary>
public class NotificationInteractedEventsSink
{
    public event EventHandler<Notification>? NotificationShowed;

    public void NotifyAllNotificationShowed(Notification notification) => NotificationShowed?.Invoke(this, notification);
}
