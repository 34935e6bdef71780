using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Leap.Lite;

/// <summary>
/// Interaction logic for LiteHeroView.xaml
/// </summary>
public sealed partial class LiteHeroView : UserControl
{
    public LiteHeroView()
    {
        // Loads the lite hero XAML; named elements exist only after this call.
        InitializeComponent();
    }
}
