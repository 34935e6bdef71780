/*
 * Code-behind for a WPF UserControl view; its constructor does no work.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.LeapOnboarding;

public partial class PromotionalOnboardingView : UserControl
{
    public PromotionalOnboardingView()
    {
    }
}
