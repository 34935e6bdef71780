using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Notifications.TrustedWifiNotification;

internal interface ITrustedWifiNotificationService
{
    void ShowTrustedWifiNotification();

    Task CloseTrustedWifiNotification();
}
