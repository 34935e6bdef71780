/*
 * Builds an onboarding decorator with empty zone properties, so the caller supplies only the view
 * and data-context types. The generic constraint requires the data context to be an
 * IOnboardingStep, which the decorator also checks at runtime.
 */
using System;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

public static class OnboardingZoneViewFactory
{
    public static OnboardingZoneViewDecorator Create<TView, TDataContext>(
        IServiceProvider serviceProvider)
        where TDataContext : IOnboardingStep
    {
        var viewLocator = new ServiceProviderInstanceLocator<FrameworkElement>(typeof(TView), serviceProvider);
        var dataContextLocator = new ServiceProviderInstanceLocator<object>(typeof(TDataContext), serviceProvider);
        return new OnboardingZoneViewDecorator(OnboardingZoneProperties.Empty, viewLocator, dataContextLocator);
    }
}
