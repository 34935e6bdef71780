using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Leap.Pro;

/// <summary>
/// Interaction logic for PreferencesView.xaml
/// </summary>
public partial class PreferencesView : UserControl
{
    public PreferencesView()
    {
        // Loads the preferences XAML; controls are unavailable until this returns.
        InitializeComponent();
    }
}
