/*
 * Code-behind for a WPF user control; its constructor only loads the paired XAML markup.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Features.Overview;

public partial class DnsFilterView : UserControl
{
    public DnsFilterView()
    {
        InitializeComponent();
    }
}
