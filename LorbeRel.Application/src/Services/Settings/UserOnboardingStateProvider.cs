using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.LeapOnboarding;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.LeapOnboarding;

namespace LorbeRel.Application.Services.Settings;

/// <summary> The user is onboarded once the onboarding reports completion; kept in the app's saved settings. </summary>
public class UserOnboardingStateProvider(IAppSettingsManager settings)
    : IUserOnboardingStateProvider, IEventHandler<LeapOnboardingCompleted>
{
    public bool IsCurrentUserOnboarded() => settings.Get().OnboardingCompleted;

    public Task Handle(LeapOnboardingCompleted notification, CancellationToken cancellationToken)
    {
        settings.Save(s => s.OnboardingCompleted = true);
        return Task.CompletedTask;
    }
}
