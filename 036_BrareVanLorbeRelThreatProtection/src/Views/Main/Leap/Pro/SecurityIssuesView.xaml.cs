using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Leap.Pro;

/// <summary>
/// Interaction logic for SecurityIssuesView.xaml
/// </summary>
public partial class SecurityIssuesView : UserControl
{
    public SecurityIssuesView()
    {
        // Loads the security issues XAML; controls are unavailable until this returns.
        InitializeComponent();
    }
}
