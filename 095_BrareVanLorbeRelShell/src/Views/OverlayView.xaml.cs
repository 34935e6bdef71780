/*
 * Code-behind for the overlay view that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Shell.Views;

public partial class OverlayView : UserControl
{
    public OverlayView()
    {
        InitializeComponent();
    }
}
