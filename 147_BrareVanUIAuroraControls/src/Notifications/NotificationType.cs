/*
 * Four notification types numbered zero to three; Information is the default.
 */
namespace BrareVan.UI.Aurora.Controls.Notifications;

public enum NotificationType
{
    Information,
    Success,
    Warning,
    Error
}
