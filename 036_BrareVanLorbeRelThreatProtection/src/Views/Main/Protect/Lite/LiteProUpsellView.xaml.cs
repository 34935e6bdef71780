using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Lite;

/// <summary>
/// Interaction logic for LiteProUpsellView.xaml.
/// </summary>
public partial class LiteProUpsellView : UserControl
{
}
