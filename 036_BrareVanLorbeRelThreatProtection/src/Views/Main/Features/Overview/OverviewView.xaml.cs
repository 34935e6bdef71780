/*
 * Code-behind for a WPF user control whose constructor just builds it from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Features.Overview;

public partial class OverviewView : UserControl
{
    public OverviewView()
    {
        InitializeComponent();
    }
}
