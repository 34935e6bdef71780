using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing;

/// <summary>
/// Interaction logic for FileSharingOffView.xaml.
/// </summary>
public partial class FileSharingOffView : UserControl
{
}
