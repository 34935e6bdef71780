using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing;

/// <summary>
/// Interaction logic for FileSharingHistoryView.xaml view.
/// </summary>
public partial class FileSharingHistoryView : UserControl
{
}
