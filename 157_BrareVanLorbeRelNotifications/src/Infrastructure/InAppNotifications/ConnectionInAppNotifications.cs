#nullable enable
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Interfaces.Connection;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.InAppNotifications;

/// <summary>
/// The connection's in-app notices, kept under fixed message ids: a disconnect removes the reconnect notice if one
/// is in the store.
/// </summary>
public class ConnectionInAppNotifications(IInAppNotificationService inAppNotificationService) : IConnectionInAppNotifications
{
    public const string ReconnectNotificationId = "ReconnectNotification";

    public Task RemoveActiveReconnectNotification()
    {
        foreach (var notification in inAppNotificationService.GetNotifications().Where(n => n.MessageId == ReconnectNotificationId))
        {
            inAppNotificationService.RemoveNotification(notification);
        }
        return Task.CompletedTask;
    }
}
