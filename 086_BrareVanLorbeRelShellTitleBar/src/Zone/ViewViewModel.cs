/*
 * Creates a view and its data context on first access through two instance locators, then binds
 * them with Caliburn.Micro's ViewModelBinder. View and DataContext both go through one locked
 * check, so creation runs at most once even under concurrent reads. Dispose releases both
 * locators.
 */
using System.Windows;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Shell.TitleBar.Zone;

internal class ViewViewModel : IDisposable
{
    private readonly object _lock;
    private FrameworkElement _view;
    private readonly IInstanceLocator<FrameworkElement> _viewLocator;
    private object _dataContext;
    private readonly IInstanceLocator<object> _dataContextLocator;
    private bool _initialized;

    public ViewViewModel(IInstanceLocator<FrameworkElement> viewLocator, IInstanceLocator<object> dataContextLocator)
    {
        _lock = new object();
        _viewLocator = viewLocator;
        _dataContextLocator = dataContextLocator;
    }

    public FrameworkElement View
    {
        get
        {
            EnsureInitialized();
            return _view;
        }
    }

    public object DataContext
    {
        get
        {
            EnsureInitialized();
            // A null data context is reported as a new plain object on each read. Callers never
            // see null, but type checks such as IActivate fail.
            return _dataContext ?? new object();
        }
    }

    private void EnsureInitialized()
    {
        // The unlocked check is the fast path. The second check inside the lock stops a waiting
        // thread from creating the instances again. If a locator throws, _initialized stays false
        // and the next access retries.
        if (_initialized)
        {
            return;
        }

        lock (_lock)
        {
            if (_initialized)
            {
                return;
            }

            _view = _viewLocator.GetInstance();
            _dataContext = _dataContextLocator.GetInstance();
            if (_dataContext is not null)
            {
                // Binding is skipped when the locator yields no data context, which leaves the
                // view unbound.
                ViewModelBinder.Bind(_dataContext, _view, null);
            }

            _initialized = true;
        }
    }

    public void Dispose()
    {
        _viewLocator.Dispose();
        _dataContextLocator.Dispose();
    }
}
