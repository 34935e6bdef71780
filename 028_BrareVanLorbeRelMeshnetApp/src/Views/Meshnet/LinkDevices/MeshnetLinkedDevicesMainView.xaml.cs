using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.LinkDevices;

public partial class MeshnetLinkedDevicesMainView : UserControl
{
}
