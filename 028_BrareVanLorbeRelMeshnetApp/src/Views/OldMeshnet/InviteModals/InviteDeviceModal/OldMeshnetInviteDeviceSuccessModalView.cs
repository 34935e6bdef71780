using RalsaFen.Controls.Controls.Window.PopupWindow;

namespace BrareVan.LorbeRel.Meshnet.App.Views.OldMeshnet.InviteModals.InviteDeviceModal;

public partial class OldMeshnetInviteDeviceSuccessModalView : PopupWindow
{
}
