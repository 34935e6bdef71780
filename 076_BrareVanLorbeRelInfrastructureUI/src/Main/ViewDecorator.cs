/*
 * Creates a view and an optional data context through instance locators and connects them.
 * Lifecycle calls are forwarded to the data context when it implements the matching interface.
 * OnInitialize must run first, because Content stays null until then and the other calls do
 * nothing. OnDeactivate notifies the data context and then disposes both located instances.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Main;

internal interface IViewDecorator : IInitializeAware, IMainZoneTabIconClickAware, IActivateAware, IDeactivateAware
{
    FrameworkElement Content { get; }
}

internal class ViewDecorator : IViewDecorator
{
    private readonly IInstanceLocator<object> _dataContextLocator;
    private readonly IInstanceLocator<FrameworkElement> _viewLocator;

    public FrameworkElement Content { get; private set; } = null;

    public ViewDecorator(IInstanceLocator<FrameworkElement> viewLocator, IInstanceLocator<object> dataContextLocator)
    {
        // The view locator is required. The data context locator may be null, and every use of it
        // is null-conditional.
        _viewLocator = viewLocator ?? throw new ArgumentNullException(nameof(viewLocator));
        _dataContextLocator = dataContextLocator;
    }

    public async Task OnInitialize(System.Threading.CancellationToken ct)
    {
        InitializeContent();

        // The check uses whatever DataContext the view ends up with. That is either the located
        // one or one the view set itself.
        if (Content?.DataContext is IInitializeAware initializeAware)
        {
            await initializeAware.OnInitialize(ct);
        }
    }

    public Task OnMainZoneTabIconClick(System.Threading.CancellationToken ct)
    {
        if (Content?.DataContext is IMainZoneTabIconClickAware tabIconClickAware)
        {
            return tabIconClickAware.OnMainZoneTabIconClick(ct);
        }

        return Task.CompletedTask;
    }

    public Task OnActivate(System.Threading.CancellationToken ct = default)
    {
        if (Content?.DataContext is IActivateAware activateAware)
        {
            return activateAware.OnActivate(ct);
        }

        return Task.CompletedTask;
    }

    public async Task OnDeactivate(System.Threading.CancellationToken cancellationToken)
    {
        // Deactivation is awaited before disposal, so the data context can finish its work while
        // its instance still exists.
        if (Content?.DataContext is IDeactivateAware deactivateAware)
        {
            await deactivateAware.OnDeactivate(cancellationToken);
        }

        // Content is not cleared here and still refers to the view whose instance was just
        // disposed.
        _dataContextLocator?.DisposeInstance();
        _viewLocator.DisposeInstance();
    }

    private void InitializeContent()
    {
        var content = _viewLocator.GetInstance();

        var dataContext = _dataContextLocator?.GetInstance();

        // A null data context leaves any DataContext the view already has in place.
        if (dataContext is not null)
        {
            content.DataContext = dataContext;
        }

        Content = content;
    }
}
