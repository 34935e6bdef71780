using System.Threading.Tasks;
using BrareVan.LorbeRel.Vpn.Notifications.Contracts;
using BrareVan.LorbeRel.Vpn.Notifications.DedicatedServersNotifications;
using BrareVan.LorbeRel.Vpn.Notifications.Translations;
using BrareVan.UI.Aurora.Controls.Notifications;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.Vpn.Notifications.ConnectionRetryNotification;

/// <summary>
/// The toast in the shared notification area while the connection is being retried, under one id.
/// </summary>
internal class ConnectionRetryNotificationService(INotificationManager notificationManager) : IConnectionRetryNotificationService
{
    private const string NotificationId = "ConnectionRetryNotification";

    public void ShowRetryNotification() => notificationManager.Show(new ErrorNotificationAreaMessage
    {
        Id = NotificationId,
        Content = NotificationsTranslationKeys.ConnectionRetryText.GetEnumValue(),
        AreaName = "CommonNotificationArea",
        OnClose = () => notificationManager.ShowNext()
    });

    public Task CloseRetryNotification() => notificationManager.CloseNotification(NotificationId);
}
