/*
 * Code-behind for a WPF UserControl view; its constructor does no work.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect;

public partial class AppUpdateBannerView : UserControl
{
    public AppUpdateBannerView()
    {
    }
}
