/*
 * Pipeline step that, for targets whose configuration sets DisposeAfter, hands the navigation
 * state to every registered deactivation tracking strategy so the instance's resources can be
 * released later. It logs a warning when no strategy accepts the instance.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Navigation.Deactivation.Strategies;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Deactivation;

internal partial class DeactivationTracker : INavigationPipelineProcessor
{
    private readonly IEnumerable<IDeactivationTrackingStrategy> _trackingStrategies;
    private readonly ILogger<DeactivationTracker> _logger;

    public DeactivationTracker(IEnumerable<IDeactivationTrackingStrategy> trackingStrategies, ILogger<DeactivationTracker> logger)
    {
        _trackingStrategies = trackingStrategies;
        _logger = logger;
    }

    public Task Process(NavigationState state, CancellationToken ct)
    {
        if (!state.Current.Configuration.DisposeAfter)
        {
            return Task.CompletedTask;
        }

        var registered = false;
        // There is no early exit, so every strategy gets a Register call even after one has
        // accepted, and several strategies may track the same instance.
        foreach (var deactivationTrackingStrategy in _trackingStrategies)
        {
            if (deactivationTrackingStrategy.Register(state))
            {
                registered = true;
            }
        }

        // Reached when there are no strategies or when all of them returned false; for example,
        // CaliburnDeactivationTracker refuses instances that are not IDeactivate.
        if (!registered)
        {
            LogNoDeactivation(state.Current.Instance);
        }
        return Task.CompletedTask;
    }

    [LoggerMessage(LogLevel.Warning, "No deactivation tracker registered for '{Instance}' event though it was registered to be unloaded")]
    private partial void LogNoDeactivation(object instance);
}
