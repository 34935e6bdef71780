#region

using System.Windows.Controls;

#endregion

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views;

/// <summary>
/// Interaction logic for DnsFilterView.xaml.
/// </summary>
public partial class DnsFilterView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DnsFilterView"/> class.
    /// Initializes DnsFilterView.
    /// </summary>
    public DnsFilterView()
        => InitializeComponent();
}
