/*
 * Builds the decorator that hosts a registered dialog view. The view is resolved by its registered
 * type from the registration's service provider. The data context is chosen in this order: the
 * explicit DataContext from the properties, then the registered view-model type resolved from the
 * same provider, then a shared locator that yields null.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public static class DialogZoneContentViewFactory
{
    public static DialogZoneViewDecorator CreateDialogZoneContentView<TView>(
        IViewRegistration<TView> viewRegistration,
        DialogProperties properties)
        where TView : FrameworkElement
    {
        var viewLocator = new ServiceProviderInstanceLocator<FrameworkElement>(
            viewRegistration.ViewType,
            viewRegistration.ServiceProvider);

        // An explicit DataContext always wins, even when a view-model type is registered.
        var dataContextLocator = properties.DataContext switch
        {
            {} dataContext => new SimpleInstanceLocator<object>(dataContext),
            _ when viewRegistration.ViewModelType is { } viewModelType => new ServiceProviderInstanceLocator<object>(
                viewModelType,
                viewRegistration.ServiceProvider),
            _ => _emptyDataContextLocator
        };

        return new DialogZoneViewDecorator(viewLocator, dataContextLocator, properties);
    }

    /// <summary>
    /// One shared instance serves every dialog that has neither a DataContext nor a view-model
    /// type.
    /// </summary>
    private static readonly IInstanceLocator<object> _emptyDataContextLocator =
        new SimpleInstanceLocator<object>(null);
}
