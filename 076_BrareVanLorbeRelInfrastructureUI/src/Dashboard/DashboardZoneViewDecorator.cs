/*
 * Dashboard flavour of the generic view decorator, typed to DashboardZoneProperties. It adds no
 * behaviour, so view and data-context handling come entirely from the base class.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dashboard;

public class DashboardZoneViewDecorator : ViewDecorator<DashboardZoneProperties>
{
    public DashboardZoneViewDecorator(DashboardZoneProperties properties,
                                      IInstanceLocator<FrameworkElement> viewLocator,
                                      IInstanceLocator<object> dataContextLocator)
        : base(properties, viewLocator, dataContextLocator)
    {
    }
}
