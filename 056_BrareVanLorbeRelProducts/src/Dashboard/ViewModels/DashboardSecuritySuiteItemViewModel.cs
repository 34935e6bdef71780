/*
 * Wraps a view and its data context as one dashboard item and forwards the conductor's lifecycle
 * to that data context. Initialization runs the wrapper's Initialize. It then adopts the data
 * context as the item's availability source if it implements IAvailabilityState, and calls its
 * OnInitialize hook. Activation and deactivation call the matching Caliburn and aware interfaces
 * in turn. Only the activation and deactivation paths catch and log errors, so a failing
 * initialization still propagates to the conductor, and Dispose hands disposal on to the wrapper.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Products.Resolvers;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard;

namespace BrareVan.LorbeRel.Products.Dashboard.ViewModels;

internal partial class DashboardSecuritySuiteItemViewModel : Screen, IDisposable
{
    /// <summary>
    /// Starts as the shared always-available default, so an item whose data context reports no
    /// availability of its own counts as available.
    /// </summary>
    private IAvailabilityState _availability = DefaultStates.DefaultAvailability.Instance;
    private readonly ViewWithDataContext _viewWithDataContext;
    private readonly ILogger<DashboardSecuritySuiteItemViewModel> _logger;

    public DashboardSecuritySuiteItemViewModel(
        ViewWithDataContext viewWithDataContext,
        ILogger<DashboardSecuritySuiteItemViewModel> logger)
    {
        _viewWithDataContext = viewWithDataContext;
        _logger = logger;
    }

    /// <summary>
    /// Type name of the data context, used only as a log key; a null data context yields an empty
    /// string rather than an exception.
    /// </summary>
    private string Id => _viewWithDataContext.DataContext?.GetType().Name ?? string.Empty;
    public FrameworkElement View => _viewWithDataContext.View;

    public IAvailabilityState Availability
    {
        get => _availability;
        private set
        {
            _availability = value;
            NotifyOfPropertyChange(nameof(Availability));
        }
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        _viewWithDataContext.Initialize();

        // Checked after Initialize, so the type tests see the data context as the wrapper leaves
        // it.
        if (_viewWithDataContext.DataContext is IAvailabilityState state)
        {
            Availability = state;
        }

        if (_viewWithDataContext.DataContext is IInitializeAware initialize)
        {
            await initialize.OnInitialize(cancellationToken);
        }

        LogInitialized(Id);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        LogActivatingId(Id);
        // One try covers both calls: if ActivateAsync throws, OnActivate is skipped and the error
        // is logged instead of reaching the conductor.
        try
        {
            if (_viewWithDataContext.DataContext is IActivate activate)
            {
                await activate.ActivateAsync(cancellationToken);
            }

            if (_viewWithDataContext.DataContext is IActivateAware activateAware)
            {
                await activateAware.OnActivate(cancellationToken);
            }
        }
        catch (Exception e)
        {
            LogErrorWhileActivatingItem(e, Id);
        }
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        LogDeactivatingId(Id);

        // Same pattern as activation: close is passed only to IDeactivate, and a throw there skips
        // OnDeactivate.
        try
        {
            if (_viewWithDataContext.DataContext is IDeactivate deactivate)
            {
                await deactivate.DeactivateAsync(close, cancellationToken);
            }

            if (_viewWithDataContext.DataContext is IDeactivateAware deactivateAware)
            {
                await deactivateAware.OnDeactivate(cancellationToken);
            }
        }
        catch (Exception e)
        {
            LogErrorWhileDeactivatingItem(e, Id);
        }
    }

    public void Dispose()
    {
        _viewWithDataContext.Dispose();
    }

    [LoggerMessage(Level = LogLevel.Debug, Message = "Initialized '{id}'")]
    private partial void LogInitialized(string id);

    [LoggerMessage(Level = LogLevel.Debug, Message = "Activating '{id}'")]
    private partial void LogActivatingId(string id);

    [LoggerMessage(Level = LogLevel.Debug, Message = "Deactivating '{id}'")]
    private partial void LogDeactivatingId(string id);

    [LoggerMessage(Level = LogLevel.Error, Message = "Error while activating '{item}'")]
    private partial void LogErrorWhileActivatingItem(Exception exception, string item);

    [LoggerMessage(Level = LogLevel.Error, Message = "Error while deactivating '{item}'")]
    private partial void LogErrorWhileDeactivatingItem(Exception exception, string item);
}
