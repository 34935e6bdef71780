/*
 * Code-behind for the modal notification view; its constructor only calls InitializeComponent.
 */
namespace BrareVan.LorbeRel.BrazeNotifications.Views;

using BrareVan.UI.Aurora.Controls.Controls.Layout;

public partial class ModalNotificationView : Modal
{
    public ModalNotificationView() => InitializeComponent();
}
