/*
 * Marks an onboarding feature that keeps an OnboardingViewState as zone state and can save itself
 * asynchronously.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

public interface IOnboardingFeature : IZoneState<OnboardingViewState>
{
    Task Save();
}
