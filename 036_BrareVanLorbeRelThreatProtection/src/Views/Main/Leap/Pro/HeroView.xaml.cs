using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Leap.Pro;

/// <summary>
/// Interaction logic for HeroView.xaml
/// </summary>
public partial class HeroView : UserControl
{
    public HeroView()
    {
        // Builds the hero layout from XAML before any element is used.
        InitializeComponent();
    }
}
