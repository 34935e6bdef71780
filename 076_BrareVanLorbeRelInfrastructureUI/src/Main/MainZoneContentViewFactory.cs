/*
 * Builds a main zone view decorator by resolving three types through the service provider: the
 * view, its data context and an icon data context. The icon data context goes into its own icon
 * decorator. The main decorator then takes ownership of that icon decorator and forwards its state
 * changes.
 */
using System;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Main;

public static class MainZoneContentViewFactory
{
    public static MainZoneViewDecorator Create<TView, TDataContext, TIconDataContext>(IServiceProvider serviceProvider, MainZoneViewProperties viewProperties, in Navigation.NavigationOptions navigationOptions)
        where TIconDataContext : Lifecycle.IZoneState<MainZoneViewState>, System.ComponentModel.INotifyPropertyChanged
    {
        var viewLocator = new Instance.ServiceProviderInstanceLocator<System.Windows.FrameworkElement>(typeof(TView), serviceProvider);
        var dataContextLocator = new Instance.ServiceProviderInstanceLocator<object>(typeof(TDataContext), serviceProvider);
        var iconDataContextLocator = new Instance.ServiceProviderInstanceLocator<object>(typeof(TIconDataContext), serviceProvider);
        var iconViewDecorator = new MainZoneIconViewDecorator(iconDataContextLocator);

        return new(viewProperties, navigationOptions, viewLocator, dataContextLocator, iconViewDecorator);
    }
}
