/*
 * Four corner positions; TopLeft is zero and so the default.
 */
namespace BrareVan.UI.Aurora.Controls.Controls.Notifications;

public enum NotificationPosition
{
    TopLeft,

    TopRight,

    BottomLeft,

    BottomRight
}
