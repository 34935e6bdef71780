using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using LorbeRel.Core.Interfaces.LeapOnboarding;

namespace LorbeRel.Application.UIServices.LeapOnboarding;

/// <summary>
/// Succeeds when the current user still has to go through onboarding.
/// </summary>
public class OnboardingVisibilityHandler(IUserOnboardingStateProvider onboardingState) : IStartupViewHandler
{
    public Task<bool> Execute(CancellationToken cancellationToken) =>
        Task.FromResult(!onboardingState.IsCurrentUserOnboarded());
}
