/*
 * Runs every registered pipeline processor in order against the current navigation segment, timing
 * the whole segment and each processor at debug level, then advances the shared NavigationState.
 * Cancellation is checked between processors, not during them.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Error;
using BrareVan.LorbeRel.Shell.Navigation.State;
using BrareVan.LorbeRel.Shell.Navigation.Utils;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Shell.Navigation;

internal class NavigationPipelineExecutor : INavigationPipelineExecutor
{
    private readonly IEnumerable<INavigationPipelineProcessor> _processors;
    private readonly ILogger<NavigationPipelineExecutor> _logger;

    public NavigationPipelineExecutor(
        IEnumerable<INavigationPipelineProcessor> processors,
        ILogger<NavigationPipelineExecutor> logger)
    {
        _processors = processors;
        _logger = logger;
    }

    public async Task Process(NavigationState state, CancellationToken ct)
    {
        using var segmentTime = TimedExecutionLogger.Create(_logger, state.Current.Name);

        foreach (var segmentProcessor in _processors)
        {
            // A cancellation is raised as NavigationException, which the Navigator passes through
            // unchanged; its message names the processor that would have run next.
            if (ct.IsCancellationRequested)
            {
                throw new NavigationException(
                    $"Navigation cancelled at '{state.Current.Name}', before '{segmentProcessor.GetType().Name}'",
                    state.Uri,
                    state.Current.Name);
            }

            using var processorTime = TimedExecutionLogger.Create(_logger, segmentProcessor.GetType().Name);
            await segmentProcessor.Process(state, ct);
        }

        // Reached only if no processor threw, so a failure leaves the state on the failing
        // segment.
        state.MoveNext();
    }
}
