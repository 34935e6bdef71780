using System.Windows.Controls;

namespace LorbeRel.Application.Views.Shell.ModularZones.LeapOnboarding;

/// <summary> The onboarding screen: the steps the modules placed in the onboarding zone, in order. </summary>
public partial class LeapOnboardingZoneView : UserControl
{
    public LeapOnboardingZoneView()
    {
        InitializeComponent();
    }
}
