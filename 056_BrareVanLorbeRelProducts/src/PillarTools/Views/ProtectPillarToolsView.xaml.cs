/*
 * Code-behind for the protect pillar tools view; it only loads the XAML.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Products.PillarTools.Views;

public partial class ProtectPillarToolsView : UserControl
{
    public ProtectPillarToolsView()
    {
        InitializeComponent();
    }
}
