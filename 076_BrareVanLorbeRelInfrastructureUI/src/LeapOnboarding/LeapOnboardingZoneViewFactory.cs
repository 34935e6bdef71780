using System;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;

/// <summary>
/// Creates zone view models and wires their views through <see cref="ServiceProviderInstanceLocator{T}" />.
/// </summary>
public static class LeapOnboardingZoneViewFactory
{
    /// <summary>
    /// Creates a view model decorator for the specified view and data context types.
    /// </summary>
    /// <param name="serviceProvider">Service provider used to resolve view and data context instances.</param>
    /// <typeparam name="TView">View type resolved as the decorator content.</typeparam>
    /// <typeparam name="TDataContext">Data context type resolved for view binding.</typeparam>
    public static LeapOnboardingZoneViewDecorator Create<TView, TDataContext>(
        IServiceProvider serviceProvider)
        where TDataContext : ILeapOnboardingStep
    {
        // Each locator creates its own service scope, so the view and the data context come from
        // separate scopes.
        var viewLocator = new ServiceProviderInstanceLocator<FrameworkElement>(
            typeof(TView),
            serviceProvider);

        var dataContextLocator = new ServiceProviderInstanceLocator<object>(
            typeof(TDataContext),
            serviceProvider);

        // Zones made here always carry the empty properties.
        return new LeapOnboardingZoneViewDecorator(
            LeapOnboardingZoneProperties.Empty,
            viewLocator,
            dataContextLocator);
    }
}
