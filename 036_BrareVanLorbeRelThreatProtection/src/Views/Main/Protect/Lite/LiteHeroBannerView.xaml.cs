using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Lite;

/// <summary>
/// Interaction logic for LiteHeroBannerView.xaml
/// </summary>
public partial class LiteHeroBannerView : UserControl
{
}
