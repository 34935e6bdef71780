using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Lists.LinkDevices;

public partial class MeshnetReceivedInvitationsListView : UserControl
{
}
