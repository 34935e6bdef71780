using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Lite;

/// <summary>
/// Interaction logic for LiteScamCheckerCardView.xaml
/// </summary>
public partial class LiteScamCheckerCardView : UserControl
{
}
