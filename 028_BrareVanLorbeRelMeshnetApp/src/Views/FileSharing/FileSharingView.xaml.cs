using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing;

/// <summary>
/// Interaction logic for FileSharingView.xaml view.
/// </summary>
public partial class FileSharingView : UserControl
{
}
