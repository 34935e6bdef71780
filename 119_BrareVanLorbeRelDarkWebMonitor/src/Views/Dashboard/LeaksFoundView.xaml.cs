/*
 * User control code-behind that only loads its XAML-defined content on construction.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DarkWebMonitor.Views.Dashboard;

public partial class LeaksFoundView : UserControl
{
    public LeaksFoundView()
    {
        InitializeComponent();
    }
}
