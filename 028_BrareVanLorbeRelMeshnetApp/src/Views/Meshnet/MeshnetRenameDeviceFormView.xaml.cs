using RalsaFen.Controls.Controls.Window.Dialog;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet;

public partial class MeshnetRenameDeviceFormView : Dialog
{
}
