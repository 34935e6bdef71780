/*
 * Code-behind for the session limit toast; it only calls InitializeComponent.
 */
using BrareVan.UI.Aurora.Controls.Controls.Notifications;

namespace BrareVan.LorbeRel.Vpn.Notifications.SessionLimitNotification.Views;

public partial class SessionLimitReachedNotificationView : ToastNotification
{
    public SessionLimitReachedNotificationView() => InitializeComponent();
}
