/*
 * Ordering weight for an old-onboarding zone view.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.OldOnboarding;

public class OldOnboardingZoneProperties
{
    public required int Weight { get; init; }
}
