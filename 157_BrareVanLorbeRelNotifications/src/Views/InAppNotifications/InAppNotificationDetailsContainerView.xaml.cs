using RalsaFen.Controls.Controls.Window.PopupWindow;

namespace BrareVan.LorbeRel.Notifications.Views.InAppNotifications;

public partial class InAppNotificationDetailsContainerView : PopupWindow
{
}
