/*
 * Wraps one view and its data context as a Caliburn.Micro screen, forwarding the screen's
 * initialize, activate and deactivate steps to whichever lifecycle interfaces the data context
 * implements. Availability starts as the always-available default and is replaced by the data
 * context when it implements IAvailabilityState. Errors during activation and deactivation are
 * logged and not rethrown, so they do not reach the caller. Errors during initialization are not
 * caught. Dispose releases both locators through the wrapped pair.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Monitor.Zone.Resolvers;
using BrareVan.LorbeRel.Monitor.Zone.ViewModels.DefaultStates;

namespace BrareVan.LorbeRel.Monitor.Zone.ViewModels;

internal partial class MonitorZoneItemViewModel : Screen, IDisposable
{
    private readonly ViewWithDataContext _viewWithDataContext;
    private readonly ILogger<MonitorZoneItemViewModel> _logger;

    /// <summary>
    /// Starts at the shared default so bindings see a value before initialization runs.
    /// </summary>
    private IAvailabilityState availability = DefaultAvailability.Instance;

    public MonitorZoneItemViewModel(
        ViewWithDataContext viewWithDataContext,
        ILogger<MonitorZoneItemViewModel> logger)
    {
        _viewWithDataContext = viewWithDataContext;
        _logger = logger;
    }

    /// <summary>
    /// Log label taken from the context's type name; for example, a context of type FooViewModel
    /// gives 'FooViewModel'. It is empty when the locator yields no context.
    /// </summary>
    private string Id => _viewWithDataContext.DataContext?.GetType().Name ?? string.Empty;

    public FrameworkElement View => _viewWithDataContext.View;

    public IAvailabilityState Availability
    {
        get => availability;
        private set
        {
            // Reassigning the same instance raises no change notification.
            if (Equals(availability, value))
            {
                return;
            }

            availability = value;
            NotifyOfPropertyChange(nameof(Availability));
        }
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Binding happens first, so the view is attached before the context's own initialization
        // runs. This call also resolves and caches DataContext, which the type checks below reuse.
        _viewWithDataContext.Initialize();
        if (_viewWithDataContext.DataContext is IAvailabilityState availability)
        {
            Availability = availability;
        }

        // This await is outside any try block, so a failure here propagates out of initialization.
        if (_viewWithDataContext.DataContext is IInitializeAware initializeAware)
        {
            await initializeAware.OnInitialize(cancellationToken);
        }

        LogInitialized(Id);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        LogActivatingId(Id);
        try
        {
            // Caliburn's IActivate runs before the IActivateAware hook. If the first throws, the
            // second is skipped and the error is only logged.
            if (_viewWithDataContext.DataContext is IActivate activate)
            {
                await activate.ActivateAsync(cancellationToken);
            }

            if (_viewWithDataContext.DataContext is IActivateAware activateAware)
            {
                await activateAware.OnActivate(cancellationToken);
            }
        }
        catch (Exception exception)
        {
            LogErrorWhileActivatingItem(exception, Id);
        }
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        LogDeactivatingId(Id);
        try
        {
            // Only IDeactivate receives the close flag; IDeactivateAware gets just the token.
            if (_viewWithDataContext.DataContext is IDeactivate deactivate)
            {
                await deactivate.DeactivateAsync(close, cancellationToken);
            }

            if (_viewWithDataContext.DataContext is IDeactivateAware deactivateAware)
            {
                await deactivateAware.OnDeactivate(cancellationToken);
            }
        }
        catch (Exception exception)
        {
            LogErrorWhileDeactivatingItem(exception, Id);
        }
    }

    public void Dispose()
    {
        _viewWithDataContext.Dispose();
    }

    /// <summary>
    /// These partial methods are completed by the LoggerMessage source generator.
    /// </summary>
    [LoggerMessage(Level = LogLevel.Debug, Message = "Initialized '{id}'")]
    partial void LogInitialized(string id);

    [LoggerMessage(Level = LogLevel.Debug, Message = "Activating '{id}'")]
    partial void LogActivatingId(string id);

    [LoggerMessage(Level = LogLevel.Debug, Message = "Deactivating '{id}'")]
    partial void LogDeactivatingId(string id);

    [LoggerMessage(Level = LogLevel.Error, Message = "Error while activating '{item}'")]
    partial void LogErrorWhileActivatingItem(Exception exception, string item);

    [LoggerMessage(Level = LogLevel.Error, Message = "Error while deactivating '{item}'")]
    partial void LogErrorWhileDeactivatingItem(Exception exception, string item);
}
