using Caliburn.Micro;

namespace BrareVan.LorbeRel.Notifications.ViewModels.Notifications;

/// <summary>
/// The "notifications" tab: hosts the notification list while it is open; previews stay hidden while it is.
/// </summary>
public class NotificationPanelViewModel : Conductor<NotificationListViewModel>
{
    public NotificationPanelViewModel(NotificationListViewModel notificationList)
    {
        ActiveItem = notificationList;
    }

    public bool IsAvailable => IsActive;

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        await ActiveItem.Close();
        await base.OnDeactivateAsync(close, cancellationToken);
    }
}
