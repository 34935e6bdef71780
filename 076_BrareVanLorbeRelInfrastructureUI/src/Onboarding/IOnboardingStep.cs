/*
 * Defines an onboarding step and the navigator it receives. A step exposes its position, title,
 * description and analytics screen name. It is given a navigator that can advance after a delay.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

public interface IOnboardingNavigator
{
    Task UpdateAccessibilityLabelAndNavigateToNext(TimeSpan delay, CancellationToken cancellationToken = default);
}

public interface IOnboardingStep
{
    int Position { get; }
    string AnalyticsScreenName { get; }
    string Title { get; }
    string Description { get; }

    void OnNavigationInitialized(IOnboardingNavigator navigator);
}
