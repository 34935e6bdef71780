using System;
using System.Threading.Tasks;
using BrareVan.UI.Aurora.Controls.Notifications;

namespace BrareVan.UI.Aurora.Controls.Controls.Notifications;

/// <summary>
/// A named region that hosts notifications, where AreaName is the key callers use to target this
/// region.
/// </summary>
public interface INotificationArea
{
    string AreaName { get; }

    /// <summary>
    /// The bool result reports whether the notification was actually shown, and the id is what a
    /// later Close call uses to find it again.
    /// </summary>
    Task<bool> Show(string id, object content, NotificationOptions options);

    Task Close(string id);

    Task CloseAll();

    /// <summary>
    /// Determines whether the notification area can show a new notification.
    /// </summary>
    /// <returns>True if the notification can be shown, otherwise false.</returns>
    Func<bool> CanShow { get; set; }
}
