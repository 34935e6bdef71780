/*
 * Pairs a view with its data context, each fetched from its own locator on first access and then
 * cached. Initialize forces both to exist and binds them through Caliburn.Micro conventions.
 * Dispose hands disposal back to both locators without clearing the cached fields.
 */
using System;
using System.Windows;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Monitor.Zone.Resolvers;

internal class ViewWithDataContext : IDisposable
{
    private readonly IInstanceLocator<FrameworkElement> _viewAccessor;
    private readonly IInstanceLocator<object> _dataContextAccessor;

    private FrameworkElement? _view;
    private object? _dataContext;

    public ViewWithDataContext(
        IInstanceLocator<FrameworkElement> viewAccessor,
        IInstanceLocator<object> dataContextAccessor)
    {
        _viewAccessor = viewAccessor;
        _dataContextAccessor = dataContextAccessor;
    }

    /// <summary>
    /// The null-forgiving operator only hides a null result; if the locator returns null, the field
    /// stays null and every later access asks the locator again.
    /// </summary>
    public FrameworkElement View => _view ?? (_view = _viewAccessor.GetInstance()!);

    public object DataContext => _dataContext ?? (_dataContext = _dataContextAccessor.GetInstance()!);

    public bool IsInitialized { get; private set; }

    public void Initialize()
    {
        var view = View;
        var viewModel = DataContext;
        // A null context, such as the one the empty locator yields, skips binding, but the pair is
        // still marked initialized.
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
