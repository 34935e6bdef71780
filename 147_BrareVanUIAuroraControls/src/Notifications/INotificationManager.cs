using System.Threading.Tasks;

namespace BrareVan.UI.Aurora.Controls.Notifications;

/// <summary>
/// Routes notification messages to the area named by each message's AreaName.
/// </summary>
public interface INotificationManager
{
    /// <summary>
    /// Determines whether the notification area can show a notification.
    /// </summary>
    /// <returns>True if the notification can be shown, otherwise false.</returns>
    System.Func<bool> CanShowNotification { get; set; }

    Task Show(INotificationMessage notification);

    /// <summary>
    /// Tries to show the next waiting notification, and callers may repeat this once space frees up
    /// in an area.
    /// </summary>
    Task ShowNext();

    Task CloseAll();

    /// <summary>
    /// The area argument is matched against each area's AreaName.
    /// </summary>
    Task CloseAllInArea(string area);

    Task CloseNotification(string id);
}
