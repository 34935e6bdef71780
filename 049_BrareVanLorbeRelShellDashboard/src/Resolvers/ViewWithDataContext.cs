/*
 * Pairs a view with its data context, fetching each lazily from its own instance locator on first
 * read. Initialize resolves both and, when a data context exists, lets Caliburn.Micro bind it to
 * the view, then marks the pair initialized. Disposing disposes both locators.
 */
using System;
using System.Windows;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Shell.Dashboard.Resolvers;

public class ViewWithDataContext : IDisposable
{
    private readonly IInstanceLocator<FrameworkElement> _viewAccessor;
    private readonly IInstanceLocator<object> _dataContextAccessor;

    private FrameworkElement? _view;
#pragma warning disable PAC003, PAC004
    private object? _dataContext;
#pragma warning restore PAC003, PAC004

    public ViewWithDataContext(
        IInstanceLocator<FrameworkElement> viewAccessor,
        IInstanceLocator<object> dataContextAccessor)
    {
        _viewAccessor = viewAccessor;
        _dataContextAccessor = dataContextAccessor;
    }

    public FrameworkElement View
    {
        get
        {
            if (_view == null)
            {
                _view = _viewAccessor.GetInstance();
            }

            return _view;
        }
    }

    public object? DataContext
    {
        get
        {
            // A null data context is not cached, so every read asks the locator again.
            if (_dataContext == null)
            {
                _dataContext = _dataContextAccessor.GetInstance();
            }

            return _dataContext;
        }
    }

    public bool IsInitialized { get; private set; }

    public void Initialize()
    {
        FrameworkElement view = View;
        object? viewModel = DataContext;
        // With no data context, as from EmptyInstanceLocator, the view is left unbound.
        if (viewModel != null)
        {
            ViewModelBinder.Bind(viewModel, view, null);
        }

        IsInitialized = true;
    }

    public void Dispose()
    {
        _viewAccessor.Dispose();
        _dataContextAccessor.Dispose();
    }
}
