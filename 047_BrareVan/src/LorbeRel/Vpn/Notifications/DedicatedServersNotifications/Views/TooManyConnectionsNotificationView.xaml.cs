/*
 * Code-behind for the too-many-connections toast; the constructor only calls InitializeComponent
 * to build the view.
 */
using BrareVan.UI.Aurora.Controls.Controls.Notifications;

namespace BrareVan.LorbeRel.Vpn.Notifications.DedicatedServersNotifications.Views;

/// <summary>
/// Interaction logic for TooManyConnectionsNotificationView.xaml
/// </summary>
public partial class TooManyConnectionsNotificationView : ToastNotification
{
    public TooManyConnectionsNotificationView() => InitializeComponent();
}
