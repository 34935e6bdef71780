/*
 * Lists the three image types a NotificationImage can carry.
 */
namespace BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications
{
    public enum NotificationImageTypes
    {
        AppLogoOverride,
        Hero,
        Inline
    }
}
