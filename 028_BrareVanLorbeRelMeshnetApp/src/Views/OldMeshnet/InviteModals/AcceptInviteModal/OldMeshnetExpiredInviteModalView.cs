using RalsaFen.Controls.Controls.Window.PopupWindow;

namespace BrareVan.LorbeRel.Meshnet.App.Views.OldMeshnet.InviteModals.AcceptInviteModal;

public partial class OldMeshnetExpiredInviteModalView : PopupWindow
{
}
