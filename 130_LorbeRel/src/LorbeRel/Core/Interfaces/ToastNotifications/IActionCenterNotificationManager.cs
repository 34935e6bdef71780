/*
 * Contract for showing toast notifications, removing one by message id and group, and listing the
 * ids that are active in a group.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;

namespace LorbeRel.Core.Interfaces.ToastNotifications;

public interface IActionCenterNotificationManager
{
    /// <summary>
    /// Calling this gives a compiler warning; ShowNotificationAsync takes the same two arguments
    /// and returns a Task to await.
    /// </summary>
    [Obsolete("Use Task ShowNotificationAsync instead")]
    void ShowNotification(Notification notification, int dispatcherPriority);

    Task ShowNotificationAsync(Notification notification, int priority);

    void RemoveNotification(string messageId, string group);

    Task<string[]> GetActiveNotificationIds(string groupId);
}
