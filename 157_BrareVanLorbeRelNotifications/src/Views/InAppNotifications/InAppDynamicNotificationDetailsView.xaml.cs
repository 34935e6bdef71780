using System.Windows.Controls;

namespace BrareVan.LorbeRel.Notifications.Views.InAppNotifications;

public partial class InAppDynamicNotificationDetailsView : UserControl
{
}
