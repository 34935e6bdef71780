using System.Windows.Controls;

namespace LorbeRel.Application.Views.Shell.ModularZones.LeapOnboarding;

/// <summary> The onboarding screen: the current step of those the modules placed in the onboarding zone, and "Next". </summary>
public partial class LeapOnboardingZoneView : UserControl
{
    public LeapOnboardingZoneView()
    {
        InitializeComponent();
    }
}
