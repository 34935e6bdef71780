using System.Windows.Controls;

namespace BrareVan.LorbeRel.Notifications.Views.Notifications;

public partial class NotificationListView : UserControl
{
}
