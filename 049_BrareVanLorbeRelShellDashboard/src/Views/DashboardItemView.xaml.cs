/*
 * Code-behind that loads the dashboard item view's XAML-defined layout.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Shell.Dashboard.Views;

public partial class DashboardItemView
{
    public DashboardItemView()
    {
        InitializeComponent();
    }
}
