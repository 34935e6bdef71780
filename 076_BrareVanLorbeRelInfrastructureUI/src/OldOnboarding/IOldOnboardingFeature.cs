/*
 * Feature exposing old-onboarding view state and an asynchronous save.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.OldOnboarding;

public interface IOldOnboardingFeature : IZoneState<OldOnboardingViewState>
{
    Task Save();
}
