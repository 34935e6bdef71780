using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using LorbeRel.Application.UIServices.LeapOnboarding;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.LeapOnboarding;

/// <summary>
/// Holds the onboarding steps modules add (e.g. threat protection); the onboarding screen walks
/// them in order, one at a time, and ends on the main screen.
/// </summary>
public class LeapOnboardingZone : Screen, ILeapOnboardingZone
{
    public LeapOnboardingZone(LeapOnboardingFlow flow)
    {
        Flow = flow;
        NextCommand = new AsyncRelayCommand(() => Flow.Next(CancellationToken.None));
    }

    public string Key => "LeapOnboarding";

    public BindableCollection<LeapOnboardingZoneViewDecorator> Views { get; } = [];

    /// <summary> The step shown (its Current). </summary>
    public LeapOnboardingFlow Flow { get; }

    /// <summary> The screen's own "next" button, for the steps that have none. </summary>
    public IAsyncRelayCommand NextCommand { get; }

    public void AddView(LeapOnboardingZoneViewDecorator view) => Views.Add(view);

    public void RemoveView(FrameworkElement view) =>
        Views.RemoveRange(Views.Where(v => ReferenceEquals(v.Content, view)).ToList());

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        await Flow.Start(Views, cancellationToken);
    }
}
