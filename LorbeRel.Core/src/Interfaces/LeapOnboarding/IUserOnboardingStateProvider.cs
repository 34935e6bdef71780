namespace LorbeRel.Core.Interfaces.LeapOnboarding;

public interface IUserOnboardingStateProvider
{
    bool IsCurrentUserOnboarded();
}
