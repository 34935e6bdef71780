/*
 * Code-behind for a WPF user control whose constructor only loads markup-defined content.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Dashboard;

public partial class ThreatProtectionFreeView : UserControl
{
    public ThreatProtectionFreeView()
    {
        InitializeComponent();
    }
}
