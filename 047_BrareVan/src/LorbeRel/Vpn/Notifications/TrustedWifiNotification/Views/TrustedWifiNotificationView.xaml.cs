/*
 * Code-behind for the trusted Wi-Fi toast; its constructor only calls InitializeComponent.
 */
using BrareVan.UI.Aurora.Controls.Controls.Notifications;

namespace BrareVan.LorbeRel.Vpn.Notifications.TrustedWifiNotification.Views;

public partial class TrustedWifiNotificationView : ToastNotification
{
    public TrustedWifiNotificationView() => InitializeComponent();
}
