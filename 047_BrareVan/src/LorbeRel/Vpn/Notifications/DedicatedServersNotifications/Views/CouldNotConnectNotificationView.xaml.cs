/*
 * Code-behind for the could-not-connect toast; its constructor does nothing beyond calling
 * InitializeComponent.
 */
using BrareVan.UI.Aurora.Controls.Controls.Notifications;

namespace BrareVan.LorbeRel.Vpn.Notifications.DedicatedServersNotifications.Views;

/// <summary>
/// Interaction logic for CouldNotConnectNotificationView.xaml
/// </summary>
public partial class CouldNotConnectNotificationView : ToastNotification
{
    public CouldNotConnectNotificationView() => InitializeComponent();
}
