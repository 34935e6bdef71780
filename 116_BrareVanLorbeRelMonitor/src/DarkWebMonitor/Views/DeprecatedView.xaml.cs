/*
 * Code-behind for DeprecatedView that only loads its XAML content.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Views;

public partial class DeprecatedView : UserControl
{
    public DeprecatedView()
    {
        InitializeComponent();
    }
}
