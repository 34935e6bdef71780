/*
 * Pairs a view type with its view-model type and an optional service provider.
 */
using System;
using System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Extensions;

public interface IViewRegistration<TView>
    where TView : FrameworkElement
{
    public Type ViewType { get; }
    public Type ViewModelType { get; }
    public IServiceProvider? ServiceProvider { get; }
}
