/*
 * Code-behind for the activating-server toast; the constructor only loads the markup through
 * InitializeComponent.
 */
using BrareVan.UI.Aurora.Controls.Controls.Notifications;

namespace BrareVan.LorbeRel.Vpn.Notifications.DedicatedServersNotifications.Views;

/// <summary>
/// Interaction logic for ActivatingServerNotificationView.xaml
/// </summary>
public partial class ActivatingServerNotificationView : ToastNotification
{
    public ActivatingServerNotificationView() => InitializeComponent();
}
