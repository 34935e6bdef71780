/*
 * Pairs a view with its data context, each created lazily by its own locator and cached on first
 * read. Initialize resolves both and lets Caliburn.Micro bind them, and Dispose hands disposal
 * back to the two locators rather than to the cached instances.
 */
using System;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Products.Resolvers;

public class ViewWithDataContext : IDisposable
{
    private readonly IInstanceLocator<System.Windows.FrameworkElement> _viewAccessor;
    private readonly IInstanceLocator<object> _dataContextAccessor;

    private System.Windows.FrameworkElement _view;
    private object _dataContext;

    public ViewWithDataContext(
        IInstanceLocator<System.Windows.FrameworkElement> viewAccessor,
        IInstanceLocator<object> dataContextAccessor)
    {
        _viewAccessor = viewAccessor;
        _dataContextAccessor = dataContextAccessor;
    }

    public System.Windows.FrameworkElement View
    {
        get
        {
            // A null result is not cached, so the locator is asked again on every later read.
            _view ??= _viewAccessor.GetInstance();
            return _view;
        }
    }

    public object DataContext
    {
        get
        {
            _dataContext ??= _dataContextAccessor.GetInstance();
            return _dataContext;
        }
    }

    public bool IsInitialized { get; private set; }

    public void Initialize()
    {
        var view = View;
        var dataContext = DataContext;

        // With no data context, as when the locator returns null, binding is skipped but the pair
        // still counts as initialized.
        if (dataContext != null)
        {
            ViewModelBinder.Bind(dataContext, view, null!);
        }

        IsInitialized = true;
    }

    public void Dispose()
    {
        _viewAccessor.Dispose();
        _dataContextAccessor.Dispose();
    }
}
