using RalsaFen.Controls.Controls.Window.PopupWindow;

namespace BrareVan.LorbeRel.Meshnet.App.Views.OldMeshnet.InviteModals;

public partial class OldMeshnetLearnMoreModalView : PopupWindow
{
}
