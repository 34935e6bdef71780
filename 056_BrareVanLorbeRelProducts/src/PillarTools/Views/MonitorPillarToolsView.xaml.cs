/*
 * Code-behind for the monitor pillar tools view; it only loads the XAML.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Products.PillarTools.Views;

public partial class MonitorPillarToolsView : UserControl
{
    public MonitorPillarToolsView()
    {
        InitializeComponent();
    }
}
