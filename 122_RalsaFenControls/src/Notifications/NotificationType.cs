/*
 * Four notification kinds: information, success, warning and error.
 */
namespace RalsaFen.Controls.Notifications;

public enum NotificationType
{
    Information,

    Success,

    Warning,

    Error
}
