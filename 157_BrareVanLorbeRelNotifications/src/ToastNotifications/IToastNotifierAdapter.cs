/*
 * Declares async display of a toast Notification, and removal of a shown toast by its message id
 * and group.
 */
using System.Threading.Tasks;
using Notification = BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.Notification;

namespace BrareVan.LorbeRel.Notifications.ToastNotifications;

public interface IToastNotifierAdapter
{
    Task Show(Notification notification);

    Task ClearNotification(string messageId, string group);
}
