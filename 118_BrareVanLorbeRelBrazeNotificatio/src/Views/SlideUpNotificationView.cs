/*
 * Code-behind for the slide-up notification view; its constructor only calls InitializeComponent.
 */
namespace BrareVan.LorbeRel.BrazeNotifications.Views;

using System.Windows.Controls;

public partial class SlideUpNotificationView : UserControl
{
    public SlideUpNotificationView() => InitializeComponent();
}
