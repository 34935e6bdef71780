/*
 * The four screen corners where a notification can be placed.
 */
namespace RalsaFen.Controls.Controls.Notifications;

public enum NotificationPosition
{
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}
