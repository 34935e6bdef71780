/*
 * User control code-behind; the constructor only loads the markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DarkWebMonitor.Views.Dashboard;

public partial class DisabledView : UserControl
{
    public DisabledView()
    {
        InitializeComponent();
    }
}
