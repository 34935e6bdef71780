using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Lite;

/// <summary>
/// Interaction logic for LiteProtectionActivityView.xaml
/// </summary>
public partial class LiteProtectionActivityView : UserControl
{
}
