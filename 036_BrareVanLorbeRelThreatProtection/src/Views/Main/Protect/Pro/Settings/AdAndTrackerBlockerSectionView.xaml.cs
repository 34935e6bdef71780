using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Pro.Settings;

public partial class AdAndTrackerBlockerSectionView : UserControl
{
    public AdAndTrackerBlockerSectionView()
    {
        InitializeComponent();
    }
}
