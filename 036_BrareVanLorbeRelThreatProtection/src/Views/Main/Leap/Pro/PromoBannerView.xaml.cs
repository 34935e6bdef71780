using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Leap.Pro;

/// <summary>
/// Interaction logic for PromoBannerView.xaml
/// </summary>
public partial class PromoBannerView : UserControl
{
    public PromoBannerView()
    {
        // Loads the promo banner XAML; named elements exist only after this call.
        InitializeComponent();
    }
}
