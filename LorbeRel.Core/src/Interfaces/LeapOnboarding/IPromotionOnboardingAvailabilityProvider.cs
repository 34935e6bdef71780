namespace LorbeRel.Core.Interfaces.LeapOnboarding;

/// <summary>
/// Tells whether the promotional onboarding (instead of the standard one) applies to this install.
/// </summary>
public interface IPromotionOnboardingAvailabilityProvider
{
    Task<bool> IsPromotionOnboardingAvailableAsync(CancellationToken cancellationToken);
}
