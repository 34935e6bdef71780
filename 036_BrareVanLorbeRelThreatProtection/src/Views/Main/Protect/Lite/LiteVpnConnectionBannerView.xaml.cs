using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Lite;

/// <summary>
/// Interaction logic for LiteVpnConnectionBannerView.xaml
/// </summary>
public partial class LiteVpnConnectionBannerView : UserControl
{
}
