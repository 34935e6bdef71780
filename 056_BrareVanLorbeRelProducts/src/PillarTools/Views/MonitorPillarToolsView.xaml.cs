using System.Windows.Controls;

namespace BrareVan.LorbeRel.Products.PillarTools.Views;

public partial class MonitorPillarToolsView : UserControl
{
    /// <summary>
    /// Does not call InitializeComponent, so the XAML content is never loaded into this control.
    /// </summary>
    public MonitorPillarToolsView()
    {
    }
}
