/*
 * Code-behind for DwmAssetsView that only loads its XAML content.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Views;

public partial class DwmAssetsView : UserControl
{
    public DwmAssetsView()
    {
        InitializeComponent();
    }
}
