/*
 * Wraps one configured dashboard item as a Caliburn.Micro screen and forwards its lifecycle to the
 * item's own data context. Initialization binds the view to its data context, adopts the data
 * context's availability when it supplies one, and awaits its initialize hook. Activation and
 * deactivation call the Caliburn.Micro interfaces first and the item's own aware interfaces
 * second, logging any exception instead of rethrowing it. Disposal releases the view and data
 * context locators.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard;
using BrareVan.LorbeRel.Shell.Dashboard.Configuration;
using BrareVan.LorbeRel.Shell.Dashboard.Resolvers;
using BrareVan.LorbeRel.Shell.Dashboard.ViewModels.DefaultStates;
using INotifyPropertyChanged = System.ComponentModel.INotifyPropertyChanged;

namespace BrareVan.LorbeRel.Shell.Dashboard.ViewModels;

public partial class DashboardItemViewModel : Screen, IDisposable
{
    private readonly ViewWithDataContext _viewWithDataContext;
    private readonly ILogger<DashboardItemViewModel> _logger;

    /// <summary>
    /// Starts as DefaultAvailability, which always reports available, until initialization finds a
    /// data context that supplies its own state.
    /// </summary>
    private IAvailabilityState _availability;

    public DashboardItemViewModel(
        ViewWithDataContext viewWithDataContext,
        ZoneItemConfiguration itemConfiguration,
        ILogger<DashboardItemViewModel> logger)
    {
        _viewWithDataContext = viewWithDataContext;
        _logger = logger;

        Configuration = itemConfiguration;
        _availability = DefaultAvailability.Instance;
    }

    public ZoneItemConfiguration Configuration { get; }

    public FrameworkElement View
    {
        get
        {
            return _viewWithDataContext.View;
        }
    }

    public IAvailabilityState Availability
    {
        get
        {
            return _availability;
        }

        private set
        {
            // Setting an equal state raises no change notification.
            if (Equals(_availability, value))
            {
                return;
            }

            _availability = value;
            NotifyOfPropertyChange(nameof(Availability));
        }
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Initialize must run first so the view and data context exist and are bound before the
        // checks below read DataContext.
        _viewWithDataContext.Initialize();

        if (_viewWithDataContext.DataContext is IAvailabilityState availabilityState)
        {
            Availability = availabilityState;
        }

        // Unlike activation, an exception from this hook is not caught here and reaches the
        // caller.
        if (_viewWithDataContext.DataContext is IInitializeAware initializeAware)
        {
            await initializeAware.OnInitialize(cancellationToken);
        }

        LogInitialized(Configuration.Id);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        LogActivatingId(Configuration.Id);

        try
        {
            // The Caliburn.Micro activation runs before the IActivateAware hook, so a data context
            // implementing both sees them in that order.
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
            // An exception from either call is logged with the item id and not rethrown, so the
            // screen still activates.
            LogErrorWhileActivatingItem(e, Configuration.Id);
        }
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        LogDeactivatingId(Configuration.Id);

        try
        {
            // Same order as activation; close goes only to the Caliburn.Micro call, as the aware
            // hook takes just the token.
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
            LogErrorWhileDeactivatingItem(e, Configuration.Id);
        }
    }

    public void Dispose()
    {
        _viewWithDataContext.Dispose();
    }

    /// <summary>
    /// These partial methods are filled in by the logging source generator from their attributes.
    /// </summary>
    [LoggerMessage(LogLevel.Debug, "Initialized '{id}'")]
    private partial void LogInitialized(string id);

    [LoggerMessage(LogLevel.Debug, "Activating '{id}'")]
    private partial void LogActivatingId(string id);

    [LoggerMessage(LogLevel.Debug, "Deactivating '{id}'")]
    private partial void LogDeactivatingId(string id);

    [LoggerMessage(LogLevel.Error, "Error while activating '{item}'")]
    private partial void LogErrorWhileActivatingItem(Exception exception, string item);

    [LoggerMessage(LogLevel.Error, "Error while deactivating '{item}'")]
    private partial void LogErrorWhileDeactivatingItem(Exception exception, string item);
}
