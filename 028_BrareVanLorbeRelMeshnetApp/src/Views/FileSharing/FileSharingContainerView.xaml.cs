using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing;

/// <summary>
/// Interaction logic for FileSharingContainerView.xaml view.
/// </summary>
public partial class FileSharingContainerView : UserControl
{
}
