/*
 * Code-behind for a view derived from the Aurora Modal control; its constructor loads the XAML
 * markup through InitializeComponent.
 */
using BrareVan.UI.Aurora.Controls.Controls.Layout;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect;

public partial class StopSystemScanModalView : Modal
{
    public StopSystemScanModalView()
    {
        InitializeComponent();
    }
}
