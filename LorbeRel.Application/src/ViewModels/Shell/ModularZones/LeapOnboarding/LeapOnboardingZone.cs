using System.Linq;
using System.Windows;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.LeapOnboarding;

/// <summary>
/// Holds the onboarding steps modules add (e.g. threat protection); the onboarding screen shows
/// them in order.
/// </summary>
public class LeapOnboardingZone : Screen, ILeapOnboardingZone
{
    public string Key => "LeapOnboarding";

    public BindableCollection<LeapOnboardingZoneViewDecorator> Views { get; } = [];

    public void AddView(LeapOnboardingZoneViewDecorator view) => Views.Add(view);

    public void RemoveView(FrameworkElement view) =>
        Views.RemoveRange(Views.Where(v => ReferenceEquals(v.Content, view)).ToList());
}
