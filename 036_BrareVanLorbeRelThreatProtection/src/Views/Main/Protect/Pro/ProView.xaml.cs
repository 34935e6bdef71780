using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Pro;

/// <summary>
/// The Protect screen with a subscription: its cards, one under another.
/// </summary>
public partial class ProView : UserControl
{
    public ProView()
    {
        InitializeComponent();
    }
}
