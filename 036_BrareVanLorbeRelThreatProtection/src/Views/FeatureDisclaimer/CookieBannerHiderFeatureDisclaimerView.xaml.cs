/*
 * Code-behind for a WPF UserControl view; its constructor body is empty.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.FeatureDisclaimer;

public partial class CookieBannerHiderFeatureDisclaimerView : UserControl
{
    public CookieBannerHiderFeatureDisclaimerView()
    {
    }
}
