using System.Windows.Controls;

namespace BrareVan.LorbeRel.Notifications.Views.InAppNotifications.PreviewNotifications;

public partial class MelranexDropInAppNotificationTransferFinishedPreviewView : UserControl
{
}
