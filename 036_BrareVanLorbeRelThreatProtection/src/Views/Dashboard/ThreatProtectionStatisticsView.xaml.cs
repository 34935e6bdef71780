using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Dashboard;

public partial class ThreatProtectionStatisticsView : UserControl
{
    public ThreatProtectionStatisticsView()
    {
        InitializeComponent();
    }
}
