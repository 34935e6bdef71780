using RalsaFen.Controls.Controls.Window.PopupWindow;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.InviteModals;

public partial class MeshnetLearnMoreModalView : PopupWindow
{
}
