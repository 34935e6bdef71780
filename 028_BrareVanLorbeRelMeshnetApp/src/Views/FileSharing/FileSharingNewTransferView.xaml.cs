using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing;

/// <summary>
/// Interaction logic for FileSharingNewTransferView.xaml.
/// </summary>
public partial class FileSharingNewTransferView : UserControl
{
}
