using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.ProductHub;

public partial class DnsFilteringSecuritySuiteCardView : UserControl
{
    public DnsFilteringSecuritySuiteCardView()
    {
        InitializeComponent();
    }
}
