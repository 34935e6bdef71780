using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.OldMeshnet.LinkDevices;

public partial class OldMeshnetLinkedDevicesTabContainerView : UserControl
{
}
