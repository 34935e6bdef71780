namespace BrareVan.LorbeRel.Notifications.Views.Notifications;

public partial class NotificationPanelView
{
}
