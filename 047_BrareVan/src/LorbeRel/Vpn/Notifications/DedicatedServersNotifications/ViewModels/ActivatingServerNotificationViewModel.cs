using Caliburn.Micro;

namespace BrareVan.LorbeRel.Vpn.Notifications.DedicatedServersNotifications.ViewModels;

/// <summary>
/// Toast shown while a dedicated server is being set up; it only informs.
/// </summary>
internal class ActivatingServerNotificationViewModel : PropertyChangedBase
{
}
