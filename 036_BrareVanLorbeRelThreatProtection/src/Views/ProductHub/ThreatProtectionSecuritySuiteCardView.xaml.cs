using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.ProductHub;

public partial class ThreatProtectionSecuritySuiteCardView : UserControl
{
    public ThreatProtectionSecuritySuiteCardView()
    {
        InitializeComponent();
    }
}
