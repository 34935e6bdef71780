/*
 * Code-behind for HostView that only loads its XAML content.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Views;

public partial class HostView : UserControl
{
    public HostView()
    {
        InitializeComponent();
    }
}
