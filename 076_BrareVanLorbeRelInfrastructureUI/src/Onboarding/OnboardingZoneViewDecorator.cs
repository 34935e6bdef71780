/*
 * Decorator whose onboarding-step members forward to its data context. The step is re-read from
 * DataContext on every access. When the data context is not a step, the members fall back to empty
 * strings and position 20, and OnNavigationInitialized does nothing. The resolution hook throws
 * unless the data context implements IOnboardingStep. The properties struct has no members, so
 * Empty equals default.
 */
using System;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

public readonly struct OnboardingZoneProperties
{
    public static readonly OnboardingZoneProperties Empty = new();
}

public class OnboardingZoneViewDecorator : ViewDecorator<OnboardingZoneProperties>,
    IOnboardingStep
{
    public OnboardingZoneViewDecorator(
        OnboardingZoneProperties zoneProperties,
        IInstanceLocator<FrameworkElement> viewLocator,
        IInstanceLocator<object> dataContextLocator)
        : base(zoneProperties, viewLocator, dataContextLocator)
    {
    }

    private IOnboardingStep? Step =>
        DataContext as IOnboardingStep;

    public string Title =>
        Step?.Title ?? string.Empty;

    public string Description =>
        Step?.Description ?? string.Empty;

    /// <summary>
    /// A decorator whose step is missing reports 20 as its fallback position.
    /// </summary>
    public int Position =>
        Step?.Position ?? 20;

    public string AnalyticsScreenName =>
        Step?.AnalyticsScreenName ?? string.Empty;

    public void OnNavigationInitialized(IOnboardingNavigator navigator)
    {
        Step?.OnNavigationInitialized(navigator);
    }

    /// <summary>
    /// The resolved step is not cached here; Step re-reads DataContext on each access.
    /// </summary>
    protected override void OnContentInstanceResolved()
    {
        if (DataContext is not IOnboardingStep)
        {
            throw new InvalidOperationException("DataContext must implement IOnboardingStep");
        }
    }
}
