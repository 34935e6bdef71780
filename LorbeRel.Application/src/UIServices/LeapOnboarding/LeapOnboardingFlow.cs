using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using LorbeRel.Core.Models.Notifications.LeapOnboarding;

namespace LorbeRel.Application.UIServices.LeapOnboarding;

/// <summary>
/// Walks the onboarding zone's steps: the available ones, by position. A step is left when it asks
/// (NavigateNextRequested) or the user goes on, and only if it lets go (BeforeExit). After the last
/// one every step finishes its work (AfterAllStepsCompleted), the onboarding is reported completed
/// and the main screen opens.
/// </summary>
public class LeapOnboardingFlow(IEventFacade eventFacade, INavigator navigator, IDispatcher dispatcher) : PropertyChangedBase
{
    private readonly List<ILeapOnboardingStep> _steps = [];
    private int _index;

    public ILeapOnboardingStep? Current => _index < _steps.Count ? _steps[_index] : null;

    public async Task Start(IEnumerable<ILeapOnboardingStep> steps, CancellationToken ct)
    {
        var all = steps.ToList();
        // Subscribed before any step's view model is resolved (reading a step resolves it): a
        // decorated step hands on the handlers it has at that moment only.
        foreach (var step in all)
        {
            step.NavigateNextRequested -= OnNavigateNextRequested;
            step.NavigateNextRequested += OnNavigateNextRequested;
        }

        _steps.Clear();
        _index = 0;
        foreach (var step in all.OrderBy(step => step.Position))
        {
            if (await step.EvaluateIsAvailable())
            {
                _steps.Add(step);
            }
        }

        NotifyOfPropertyChange(nameof(Current));
        if (Current is null)
        {
            await Complete(ct);
        }
    }

    public async Task Next(CancellationToken ct)
    {
        if (Current is not { } current || !await current.BeforeExit(ct))
        {
            return;
        }

        _index++;
        NotifyOfPropertyChange(nameof(Current));
        if (Current is null)
        {
            await Complete(ct);
        }
    }

    private void OnNavigateNextRequested(object? sender, EventArgs e) => _ = Next(CancellationToken.None);

    private async Task Complete(CancellationToken ct)
    {
        foreach (var step in _steps)
        {
            await step.AfterAllStepsCompleted(ct);
        }

        await eventFacade.Publish(new LeapOnboardingCompleted(), ct);
        await dispatcher.InvokeAsync(() => navigator.NavigateToMain(ct), ct);
    }
}
