/*
 * Code-behind for a user control whose constructor loads its XAML content.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DarkWebMonitor.Views.Dashboard;

public partial class DashboardHostView : UserControl
{
    public DashboardHostView()
    {
        InitializeComponent();
    }
}
