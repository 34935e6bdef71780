/*
 * Wraps one view/data-context pair as a Caliburn.Micro screen, and each lifecycle step is passed
 * on to the data context whenever it implements the matching interface. Initialization sets up the
 * pair, takes the data context as the availability state when it provides one, and runs its own
 * initializer. Failures in activation and deactivation are logged and swallowed, whereas failures
 * during initialization are not caught. Disposing the item disposes the pair.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Protect.Zone;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.DefaultStates;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Resolvers;

#nullable enable
namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect;

// This item is immutable from our side.
// When we initialize it we also initialize the view/viewmodel pair,
// so we must be sure that whenever we recreate the item we also recreate the
// underlying pair.
public sealed partial class ProtectZoneItemViewModel : Screen, IDisposable
{
    private readonly ViewWithDataContext _viewWithDataContext;
    private readonly ILogger<ProtectZoneItemViewModel> _logger;

    internal ProtectZoneItemViewModel(ViewWithDataContext viewWithDataContext,
        ILogger<ProtectZoneItemViewModel> logger)
    {
        _viewWithDataContext = viewWithDataContext;
        _logger = logger;
    }

    /// <summary>
    /// The data context's type name is used only as the identifier in log messages, and it is empty
    /// when there is no data context.
    /// </summary>
    private string Id => _viewWithDataContext.DataContext?.GetType().Name ?? string.Empty;

    public FrameworkElement View => _viewWithDataContext.View;

    /// <summary>
    /// A shared default state applies until the data context supplies its own in OnInitializeAsync.
    /// </summary>
    private IAvailabilityState availability = DefaultAvailability.Instance;

    public IAvailabilityState Availability
    {
        get => availability;
        private set
        {
            // object.Equals also handles null, and an unchanged value raises no property-change
            // notification.
            if (Equals(availability, value))
                return;

            availability = value;
            NotifyOfPropertyChange(nameof(Availability));
        }
    }

    #region Lifecycle

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // The pair is initialized first, so the type checks below inspect the data context as it
        // stands after initialization.
        _viewWithDataContext.Initialize();

        // The data context itself becomes the availability state, so later changes it reports are
        // read through this one object.
        if (_viewWithDataContext.DataContext is IAvailabilityState state)
            Availability = state;

        // No try/catch here, so an exception from the data context's initializer propagates out of
        // the item's initialization.
        if (_viewWithDataContext.DataContext is IInitializeAware initialize)
            await initialize.OnInitialize(cancellationToken);

        LogInitialized(Id);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        LogActivatingId(Id);

        try
        {
            // Caliburn's IActivate runs before the app's IActivateAware, and if the first throws,
            // the second is skipped.
            if (_viewWithDataContext.DataContext is IActivate activate) await activate.ActivateAsync(cancellationToken);

            if (_viewWithDataContext.DataContext is IActivateAware state)
                await state.OnActivate(cancellationToken);
        }
        catch (Exception e)
        {
            // The error is logged and not rethrown, so one failing item does not fail the
            // activation of the conductor that holds it.
            LogErrorWhileActivatingItem(e, Id);
        }
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        LogDeactivatingId(Id);

        try
        {
            // The close flag is passed through unchanged, so the data context can tell a plain
            // deactivation from a close.
            if (_viewWithDataContext.DataContext is IDeactivate deactivate)
                await deactivate.DeactivateAsync(close, cancellationToken);

            if (_viewWithDataContext.DataContext is IDeactivateAware state)
                await state.OnDeactivate(cancellationToken);
        }
        catch (Exception e)
        {
            LogErrorWhileDeactivatingItem(e, Id);
        }
    }

    #endregion

    #region IDisposable

    public void Dispose()
    {
        // Disposal is delegated to the pair, and the item holds no other resources.
        _viewWithDataContext.Dispose();
    }

    #endregion

    [LoggerMessage(Level = LogLevel.Debug, Message = "Initialized '{id}'")]
    private partial void LogInitialized(string id);

    [LoggerMessage(Level = LogLevel.Debug, Message = "Activating '{id}'")]
    private partial void LogActivatingId(string id);

    [LoggerMessage(Level = LogLevel.Debug, Message = "Deactivating '{id}'")]
    private partial void LogDeactivatingId(string id);

    [LoggerMessage(
        Level = LogLevel.Error,
        Message = "Error while activating '{item}'")]
    private partial void LogErrorWhileActivatingItem(Exception exception, string item);

    [LoggerMessage(
        Level = LogLevel.Error,
        Message = "Error while deactivating '{item}'")]
    private partial void LogErrorWhileDeactivatingItem(Exception exception, string item);
}
