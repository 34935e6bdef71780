/*
 * Notification contract: show a message, show the next one, or close by id or all at once, with a
 * settable CanShowNotification predicate.
 */
namespace RalsaFen.Controls.Notifications;

using System;
using System.Threading.Tasks;

public interface INotificationManager
{    
    Func<bool> CanShowNotification { get; set; }

    Task Show(INotificationMessage notification);

    Task ShowNext();

    Task CloseAll();

    Task CloseNotification(string id);
}
