/*
 * Has no members; an instance is passed as the trusted Wi-Fi toast's content.
 */
using Caliburn.Micro;

namespace BrareVan.LorbeRel.Vpn.Notifications.TrustedWifiNotification.ViewModels;

internal class TrustedWifiNotificationViewModel : PropertyChangedBase
{
}
