/*
 * Zone that accepts old-onboarding view decorators as its content.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.OldOnboarding;

public interface IOldOnboardingZone : IZone
{
    void AddView(OldOnboardingZoneViewDecorator view);
}
