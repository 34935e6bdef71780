/*
 * WPF user control code-behind; construction only builds the visual tree from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Features.Overview;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.Onboarding;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main;

public partial class ThreatProtectionTabView : UserControl
{
    public ThreatProtectionTabView()
    {
        // Must run first so elements named in the XAML exist for any later code.
        InitializeComponent();
    }
}
