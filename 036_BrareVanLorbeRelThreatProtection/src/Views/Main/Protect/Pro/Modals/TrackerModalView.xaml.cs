using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Pro.Modals;

public partial class TrackerModalView : UserControl
{
    public TrackerModalView()
    {
        InitializeComponent();
    }
}
