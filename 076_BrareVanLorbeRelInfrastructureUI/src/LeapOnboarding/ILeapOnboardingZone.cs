/*
 * Zone that also accepts views wrapped in LeapOnboardingZoneViewDecorator.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;

public interface ILeapOnboardingZone : IZone
{
    void AddView(LeapOnboardingZoneViewDecorator view);
}
