using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Lite;

/// <summary>
/// Interaction logic for LiteProtectionStatusCardView.xaml
/// </summary>
public partial class LiteProtectionStatusCardView : UserControl
{
}
