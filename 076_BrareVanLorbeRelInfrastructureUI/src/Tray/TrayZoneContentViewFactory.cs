/*
 * Builds a plain generic view decorator for the tray, because no tray-specific subclass is used.
 * Unlike the other zone factories, it takes the properties before the service provider. Both the
 * view type and the data-context type are unconstrained.
 */
using System;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Tray;

public static class TrayZoneContentViewFactory
{
    public static ViewDecorator<TrayZoneProperties> Create<TView, TDataContext>(
        TrayZoneProperties viewProperties,
        IServiceProvider serviceProvider)
    {
        var viewLocator = new ServiceProviderInstanceLocator<FrameworkElement>(typeof(TView), serviceProvider);
        var dataContextLocator = new ServiceProviderInstanceLocator<object>(typeof(TDataContext), serviceProvider);
        return new ViewDecorator<TrayZoneProperties>(viewProperties, viewLocator, dataContextLocator);
    }
}
