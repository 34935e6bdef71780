/*
 * Builds an old-onboarding decorator from a view type, a data-context type and the zone
 * properties. Each type is wrapped, together with the service provider, in its own locator. The
 * generic constraint rejects data-context types that do not implement IOldOnboardingFeature at
 * compile time, matching the decorator's runtime check.
 */
using System;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.OldOnboarding;

public static class OldOnboardingZoneViewFactory
{
    public static OldOnboardingZoneViewDecorator Create<TView, TDataContext>(
        IServiceProvider serviceProvider, OldOnboardingZoneProperties viewProperties)
        where TDataContext : IOldOnboardingFeature
    {
        var viewLocator = new ServiceProviderInstanceLocator<FrameworkElement>(typeof(TView), serviceProvider);
        var dataContextLocator = new ServiceProviderInstanceLocator<object>(typeof(TDataContext), serviceProvider);
        return new OldOnboardingZoneViewDecorator(viewProperties, viewLocator, dataContextLocator);
    }
}
