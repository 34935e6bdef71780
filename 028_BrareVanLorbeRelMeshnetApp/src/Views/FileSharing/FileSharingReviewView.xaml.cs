using RalsaFen.Controls.Controls.Window.PopupWindow;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing;

/// <summary>
/// Interaction logic for FileSharingReviewView.xaml.
/// </summary>
public partial class FileSharingReviewView : PopupWindow
{
}
