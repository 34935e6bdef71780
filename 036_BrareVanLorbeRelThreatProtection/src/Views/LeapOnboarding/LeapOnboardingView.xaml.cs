using System.Windows.Controls;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.LeapOnboarding;

public partial class LeapOnboardingView : UserControl
{
    public LeapOnboardingView()
    {
        InitializeComponent();
    }
}
