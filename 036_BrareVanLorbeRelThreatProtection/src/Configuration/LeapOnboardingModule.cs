/*
 * Registers the onboarding views and view models through the shared Transients() builder, and two
 * onboarding services through its Singletons() builder. Each Add passes its own three boolean
 * flags, so copying a line for a new type also copies those flag choices.
 */
using LorbeRel.Shared.Extensions.Autofac;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.LeapOnboarding;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.LeapOnboarding;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.LeapOnboarding;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Configuration;

internal class LeapOnboardingModule : Autofac.Module
{
    protected override void Load(Autofac.ContainerBuilder builder)
    {
        builder.Transients()
            .Add<LeapOnboardingViewModel>(null, true, true, false)
            .Add<LeapOnboardingView>(null, false, false, false)
            .Add<PromotionalOnboardingViewModel>(null, false, true, false)
            .Add<PromotionalOnboardingView>(null, false, false, false)
            ;

        builder.Singletons()
            .Add<OnboardingFeatureEnabler>(null, false, true, false)
            .Add<OnboardingNotificationHandler>(null, true, true, false)
            ;
    }
}
