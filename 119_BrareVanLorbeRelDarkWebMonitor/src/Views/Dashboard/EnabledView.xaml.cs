/*
 * Code-behind whose constructor builds the control from its XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DarkWebMonitor.Views.Dashboard;

public partial class EnabledView : UserControl
{
    public EnabledView()
    {
        InitializeComponent();
    }
}
