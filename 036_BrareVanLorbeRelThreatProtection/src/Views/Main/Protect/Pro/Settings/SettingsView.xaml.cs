using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect.Pro.Settings;

public partial class SettingsView : UserControl
{
    public SettingsView()
    {
        InitializeComponent();
    }
}
