/*
 * Immutable holder pairing a view type with an optional view model type and the service provider
 * that created it.
 */
using System;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Extensions;

public class ViewRegistration<TView> : IViewRegistration<TView>
    where TView : System.Windows.FrameworkElement
{
    public ViewRegistration(Type viewType, Type viewModelType, IServiceProvider serviceProvider)
    {
        ViewType = viewType;
        ViewModelType = viewModelType;
        ServiceProvider = serviceProvider;
    }

    /// <summary>
    /// This overload leaves ViewModelType null.
    /// </summary>
    public ViewRegistration(Type viewType, IServiceProvider serviceProvider)
    {
        ViewType = viewType;
        ServiceProvider = serviceProvider;
    }

    public Type ViewType { get; }

    public Type ViewModelType { get; }

    public IServiceProvider ServiceProvider { get; }
}
