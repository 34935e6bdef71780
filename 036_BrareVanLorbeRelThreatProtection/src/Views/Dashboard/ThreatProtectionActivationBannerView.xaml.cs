/*
 * Code-behind for a WPF user control that only loads its XAML-declared content.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Dashboard;

public partial class ThreatProtectionActivationBannerView : UserControl
{
    public ThreatProtectionActivationBannerView()
    {
        InitializeComponent();
    }
}
