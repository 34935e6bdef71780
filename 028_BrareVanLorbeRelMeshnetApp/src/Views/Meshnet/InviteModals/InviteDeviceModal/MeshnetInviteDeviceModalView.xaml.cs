using RalsaFen.Controls.Controls.Window.PopupWindow;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.InviteModals.InviteDeviceModal;

public partial class MeshnetInviteDeviceModalView : PopupWindow
{
}
