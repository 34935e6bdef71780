/*
 * Onboarding page that names the onboarding feature it belongs to and also supports the accept
 * step of IAcceptAware.
 */
using LorbeRel.Core.Enums;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

public interface IOnboardingPage : IAcceptAware
{
    OnboardingFeature Feature { get; }
}
