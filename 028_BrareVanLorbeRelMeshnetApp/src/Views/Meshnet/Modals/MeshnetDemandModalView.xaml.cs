using BrareVan.UI.Aurora.Controls.Controls.Layout;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Modals;

public partial class MeshnetDemandModalView : Modal
{
}
