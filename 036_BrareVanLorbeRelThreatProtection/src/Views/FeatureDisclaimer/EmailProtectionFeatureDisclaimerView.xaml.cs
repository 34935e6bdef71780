/*
 * Code-behind for a WPF user control; its constructor just loads the XAML-declared layout.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.FeatureDisclaimer;

public partial class EmailProtectionFeatureDisclaimerView : UserControl
{
    public EmailProtectionFeatureDisclaimerView()
    {
        InitializeComponent();
    }
}
