/*
 * Pipeline step that asks each parent resolve strategy in turn for a parent instance and, on the
 * first non-null answer, overrides the parent on the navigation state.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Parent;

internal partial class ParentInstanceResolver : INavigationPipelineProcessor
{
    private readonly IEnumerable<IParentInstanceResolveStrategy> _parentResolvers;
    private readonly ILogger<ParentInstanceResolver> _logger;

    public ParentInstanceResolver(IEnumerable<IParentInstanceResolveStrategy> parentResolvers, ILogger<ParentInstanceResolver> logger)
    {
        _parentResolvers = parentResolvers;
        _logger = logger;
    }

    public Task Process(NavigationState state, CancellationToken ct)
    {
        foreach (var parentResolveStrategy in _parentResolvers)
        {
            // Resolve is synchronous, and the token is only passed through.
            var parent = parentResolveStrategy.Resolve(state, ct);
            if (parent is not null)
            {
                LogOverridingParentForSegmentName(state.Current.Name);
                state.SetParent(parent);
                // Later strategies are not consulted once one of them answers.
                return Task.CompletedTask;
            }
        }
        // When no strategy returns a parent, the state's parent is left as it was.
        return Task.CompletedTask;
    }

    [LoggerMessage(LogLevel.Debug, "Overriding parent for segment '{name}'")]
    private partial void LogOverridingParentForSegmentName(string name);
}
