using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views;

/// <summary>
/// Interaction logic for ThreatProtectionReportAProblemView.xaml
/// </summary>
public partial class ThreatProtectionReportAProblemView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ThreatProtectionReportAProblemView"/> class.
    /// </summary>
    public ThreatProtectionReportAProblemView()
        => InitializeComponent();
}
