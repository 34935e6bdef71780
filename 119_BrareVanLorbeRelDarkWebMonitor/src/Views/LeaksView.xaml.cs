/*
 * User control code-behind that builds its markup content through InitializeComponent.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DarkWebMonitor.Views;

public partial class LeaksView : UserControl
{
    public LeaksView()
    {
        InitializeComponent();
    }
}
