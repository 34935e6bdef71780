/*
 * Tracks Caliburn.Micro screens that implement IDeactivate and, when one raises Deactivated,
 * closes it in its parent conductor and disposes the service scope it was created in. Register
 * stores the instance's parent and scope in a concurrent map and subscribes to the event.
 * OnDeactivated unsubscribes, removes the entry and cleans up, while Dispose releases whatever is
 * still tracked.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Error;
using BrareVan.LorbeRel.Shell.Navigation.State;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Navigation.Deactivation.Strategies;

internal partial class CaliburnDeactivationTracker : IDeactivationTrackingStrategy, IDisposable
{
    private readonly ILogger<CaliburnDeactivationTracker> _logger;
    /// <summary>
    /// Keyed by the instance itself, and each entry holds the parent captured at registration and
    /// the scope to dispose later.
    /// </summary>
    private readonly ConcurrentDictionary<IDeactivate, (object? Parent, ICombinedServiceScope Scope)> _scopes;

    public CaliburnDeactivationTracker(ILogger<CaliburnDeactivationTracker> logger)
    {
        _logger = logger;
        _scopes = [];
    }

    public bool Register(NavigationState state)
    {
        if(state.Current.Instance is not IDeactivate deactivate)
        {
            return false;
        }

        // An accepted instance without its own scope would leave nothing to dispose, so navigation
        // fails here with a NavigationException tagged with the Activation stage.
        var iocScope = state.Current.InstanceServiceScope
            ?? throw new NavigationException("Service scope is null", state.Uri, state.Current.Name, NavigationStage.Activation);
        // If the same instance is registered again, TryAdd keeps the existing entry.
        _scopes.TryAdd(deactivate, (state.Current.Parent, iocScope));

        deactivate.Deactivated += OnDeactivated;
        LogStartedListeningForDeactivationOfInstance(deactivate);

        return true;
    }

    private async Task OnDeactivated(object sender, DeactivationEventArgs e)
    {
        var deactivate = (IDeactivate)sender;
        // Unsubscribed first so this handler runs at most once per subscription, even if the
        // conductor call below raises Deactivated again.
        deactivate.Deactivated -= OnDeactivated;
        if (!_scopes.TryRemove(deactivate, out var registration))
        {
            LogCouldNotFindAnIocScopeForDisposal(deactivate);
            return;
        }

        LogDisposingOfInstance(deactivate);
        // Parents that are not conductors only get the scope disposal below.
        if (registration.Parent is IConductor conductor)
        {
            try
            {
                // At this point the instance is removed from its parent
                // in case its deactivation was scheduled to be closed by its parent
                // do so here. But this time we need to remove it from collection
                // due to internal parent implementation

                LogClosingDeactivatedChildInstance(deactivate);
                await conductor.DeactivateItemAsync(deactivate, true, CancellationToken.None);
            }
            catch (Exception exception)
            {
                // Errors are logged rather than rethrown, so the scope below is still disposed.
                LogErrorDeactivatingItem(deactivate, exception);
            }
        }
        registration.Scope.Dispose();
    }

    [LoggerMessage(LogLevel.Debug, "Started listening for deactivation of '{instance}'")]
    private partial void LogStartedListeningForDeactivationOfInstance(IDeactivate instance);

    [LoggerMessage(LogLevel.Debug, "Disposing of '{instance}'")]
    private partial void LogDisposingOfInstance(IDeactivate instance);

    [LoggerMessage(LogLevel.Warning, "Could not find an ioc scope for disposal of '{instance}'")]
    private partial void LogCouldNotFindAnIocScopeForDisposal(IDeactivate instance);

    [LoggerMessage(LogLevel.Debug, "Closing deactivated child '{instance}'")]
    private partial void LogClosingDeactivatedChildInstance(IDeactivate instance);

    [LoggerMessage(LogLevel.Error, "Error deactivating item {item}")]
    private partial void LogErrorDeactivatingItem(IDeactivate item, Exception exception);

    public void Dispose()
    {
        // Takes a snapshot with ToArray, then unsubscribes each remaining instance and disposes
        // its scope; the entries stay in the map.
        foreach (var scope in _scopes.ToArray())
        {
            scope.Key.Deactivated -= OnDeactivated;
            scope.Value.Scope.Dispose();
        }
    }
}
