using LorbeRel.Core.Interfaces.LeapOnboarding;
using Microsoft.Extensions.Configuration;

namespace LorbeRel.Application.Services.Affiliates;

/// <summary> The promotional onboarding applies to promotion builds ("Affiliates:IsPromotionBuild"). </summary>
public class PromotionOnboardingAvailabilityProvider(IConfiguration configuration) : IPromotionOnboardingAvailabilityProvider
{
    public Task<bool> IsPromotionOnboardingAvailableAsync(CancellationToken cancellationToken) =>
        Task.FromResult(configuration.GetValue<bool>("Affiliates:IsPromotionBuild"));
}
