/*
 * Three content kinds; Default is zero and Unknown is two.
 */
namespace BrareVan.UI.Aurora.Controls.Controls.Notifications;

public enum NotificationContentType
{
    Default,
    Toast,
    Unknown
}
