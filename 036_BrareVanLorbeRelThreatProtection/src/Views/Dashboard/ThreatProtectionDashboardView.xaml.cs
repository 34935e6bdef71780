/*
 * WPF Grid view code-behind that builds its XAML content, then subscribes to Loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Dashboard;

public partial class ThreatProtectionDashboardView : Grid
{
    public ThreatProtectionDashboardView()
    {
        InitializeComponent();

        // WPF raises Loaded when the grid joins a rendered element tree.
        Loaded += ThreatProtectionDashboardView_Loaded;
    }

    private void ThreatProtectionDashboardView_Loaded(object sender, RoutedEventArgs e)
    {
    }
}
