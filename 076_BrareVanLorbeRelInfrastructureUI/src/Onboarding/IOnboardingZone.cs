/*
 * Zone that accepts onboarding view decorators as its content.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

public interface IOnboardingZone : IZone
{
    void AddView(OnboardingZoneViewDecorator view);
}
