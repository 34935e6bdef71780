using RalsaFen.Controls.Controls.Window.PopupWindow;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.InviteModals.AcceptInviteModal;

public partial class MeshnetExpiredInviteModalView : PopupWindow
{
}
