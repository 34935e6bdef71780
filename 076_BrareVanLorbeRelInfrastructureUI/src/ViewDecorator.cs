/*
 * Wraps a lazily created view and its data context behind the Caliburn.Micro lifecycle interfaces.
 * Reading Content or DataContext first builds both from the locators on the UI thread and caches
 * them. Initialize, activate and deactivate calls are forwarded to the data context when it
 * implements the matching interface. Deactivation also hands the instances back to their locators,
 * and Dispose disposes the locators.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

/// <summary>
/// Decorator class serving as a container for pairs of View-DataContext instances, with custom lifecycle management.
/// </summary>
/// <typeparam name="TProperties">Type of properties provided to the underlying View instance.</typeparam>
public class ViewDecorator<TProperties> : PropertyChangedBase, IInitializeAware, IActivateAware, IDeactivateAware, IDisposable
{
    /// <summary>
    /// Optional; without it the view keeps whatever DataContext it sets itself.
    /// </summary>
    private readonly IInstanceLocator<object>? _dataContextLocator;
    private readonly IInstanceLocator<FrameworkElement> _viewLocator;

    private bool _disposed;
    private readonly object _syncRoot;
    private FrameworkElement? _content;
    private object? _dataContext;

    public ViewDecorator(
        TProperties properties,
        IInstanceLocator<FrameworkElement> viewLocator,
        IInstanceLocator<object>? dataContextLocator)
    {
        _dataContextLocator = dataContextLocator;
        _viewLocator = viewLocator ?? throw new ArgumentNullException(nameof(viewLocator));
        _syncRoot = new object();
        Properties = properties;
    }

    public FrameworkElement? Content => GetContent();
    public object? DataContext => GetDataContext();
    public TProperties Properties { get; }

    #region Lifetime handlers

    /// <summary>
    /// Reading DataContext here forces the view to be created; a data context without the interface
    /// yields a completed task.
    /// </summary>
    public Task OnInitialize(CancellationToken ct) => (DataContext as IInitializeAware)?.OnInitialize(ct) ?? Task.CompletedTask;

    public Task OnActivate(CancellationToken ct) => (DataContext as IActivateAware)?.OnActivate(ct) ?? Task.CompletedTask;

    public async Task OnDeactivate(CancellationToken ct)
    {
        if (DataContext is IDeactivateAware deactivateAwareDataContext)
        {
            await deactivateAwareDataContext.OnDeactivate(ct);
        }

        // Instances are released only after the data context has finished deactivating.
        _dataContextLocator?.DisposeInstance();
        _viewLocator.DisposeInstance();
    }

    #endregion

    #region Protected members

    /// <summary>
    /// Callback allowing for external managing of the resolved items, e.g. setting DataContext for the underlying View. 
    /// </summary>
    protected virtual void OnContentInstanceResolved()
    {
    }

    /// <summary>
    /// Provides the disposal implementation
    /// </summary>
    /// <param name="disposing">Whether <see cref="Dispose"/> was invoked on the instance.</param>
    protected virtual void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        // The locators are disposed only on an explicit Dispose call; a false argument just marks
        // the object disposed.
        if (disposing)
        {
            _viewLocator?.Dispose();
            _dataContextLocator?.Dispose();
        }

        _disposed = true;
    }

    #endregion

    #region Private members

    private FrameworkElement? GetContent()
    {
        if (_content is not null)
        {
            return _content;
        }

        // When Application.Current is null the comparison is true, so the content is built on the
        // calling thread; otherwise a call from another thread is marshalled to the dispatcher.
        return Application.Current?.Dispatcher.CheckAccess() != false
            ? InitializeContent()
            : Application.Current.Dispatcher.Invoke(InitializeContent);
    }

    private object? GetDataContext()
    {
        if (_dataContext is not null)
        {
            return _dataContext;
        }

        // Building the content fills _dataContext as a side effect; it stays null when the view
        // ends up with no DataContext.
        GetContent();
        return _dataContext;
    }

    private FrameworkElement InitializeContent()
    {
        var view = _viewLocator.GetInstance();
        var dataContext = _dataContextLocator?.GetInstance();
        if (dataContext is not null)
        {
            view.DataContext = dataContext;
        }

        lock (_syncRoot)
        {
            _content = view;
            // Read back from the view rather than taken from the locator result, so a DataContext
            // the view set on itself is reported too.
            _dataContext = view.DataContext;
        }

        // Runs after the caches are filled, so overrides can read Content and DataContext without
        // starting another creation.
        OnContentInstanceResolved();
        return view;
    }

    #endregion

    #region Dispose

    public void Dispose()
    {
        GC.SuppressFinalize(this);
        Dispose(true);
    }
    #endregion
}
