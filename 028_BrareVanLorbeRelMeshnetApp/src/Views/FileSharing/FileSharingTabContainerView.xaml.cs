using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing;

/// <summary>
/// Interaction logic for FileSharingTabContainerView.xaml view.
/// </summary>
public partial class FileSharingTabContainerView : UserControl
{
}
