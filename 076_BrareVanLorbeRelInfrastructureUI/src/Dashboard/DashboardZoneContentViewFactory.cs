/*
 * Builds a dashboard zone decorator for a view type and a data-context type. It wraps each type,
 * together with the service provider, in its own locator and hands both locators and the zone
 * properties to the decorator. Neither type is constrained, so any type can be passed.
 */
using System;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dashboard;

public static class DashboardZoneContentViewFactory
{
    public static DashboardZoneViewDecorator Create<TView, TDataContext>(
        IServiceProvider serviceProvider, in DashboardZoneProperties viewProperties)
    {
        var viewLocator = new ServiceProviderInstanceLocator<System.Windows.FrameworkElement>(typeof(TView), serviceProvider);
        var dataContextLocator = new ServiceProviderInstanceLocator<object>(typeof(TDataContext), serviceProvider);
        return new DashboardZoneViewDecorator(viewProperties, viewLocator, dataContextLocator);
    }
}
