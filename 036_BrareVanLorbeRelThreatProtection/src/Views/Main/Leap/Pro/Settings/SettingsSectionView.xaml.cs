using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Leap.Pro.Settings;

/// <summary>
/// Interaction logic for SettingsSectionView.xaml
/// </summary>
public partial class SettingsSectionView : UserControl
{
    public SettingsSectionView()
    {
        // Loads the settings section XAML before any named element is used.
        InitializeComponent();
    }
}
