/*
 * Pairs a view with its data context, each created lazily from its own locator on first read and
 * then cached. Initialize creates both and binds them through Caliburn only when a data context
 * exists, so an empty locator yields an unbound view. Dispose passes disposal to both locators.
 */
using System;
using System.Windows;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Resolvers;

internal class ViewWithDataContext : IDisposable
{
    private readonly IInstanceLocator<FrameworkElement> _viewAccessor;
    private readonly IInstanceLocator<object> _dataContextAccessor;
    private FrameworkElement _view;
    private object _dataContext;

    public ViewWithDataContext(IInstanceLocator<FrameworkElement> viewAccessor, IInstanceLocator<object> dataContextAccessor)
    {
        _viewAccessor = viewAccessor;
        _dataContextAccessor = dataContextAccessor;
    }

    /// <summary>
    /// A null result is not cached, so the locator is asked again on the next read.
    /// </summary>
    public FrameworkElement View => _view ??= _viewAccessor.GetInstance();

    public object DataContext => _dataContext ??= _dataContextAccessor.GetInstance();

    public bool IsInitialized { get; private set; }

    public void Initialize()
    {
        var view = View;
        var dataContext = DataContext;

        if (dataContext is not null)
        {
            ViewModelBinder.Bind(dataContext, view, null);
        }

        IsInitialized = true;
    }

    public void Dispose()
    {
        _viewAccessor.Dispose();
        _dataContextAccessor.Dispose();
    }
}
