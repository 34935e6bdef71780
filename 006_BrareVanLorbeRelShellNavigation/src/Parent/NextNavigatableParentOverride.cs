/*
 * Picks a navigation parent by letting the current parent redirect to another object: when the
 * current parent implements IOverrideNextNavigatable, its GetNext result becomes the parent,
 * otherwise null is returned.
 */
using System.Threading;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Parent;

/// <summary>
/// Resolves the next navigatable parent given the <see cref="IOverrideNextNavigatable"/> type.
/// </summary>
internal partial class NextNavigatableParentOverride(ILogger<NextNavigatableParentOverride> logger) : IParentInstanceResolveStrategy
{
    private readonly ILogger<NextNavigatableParentOverride> _logger = logger;

    /// <inheritdoc/>
    public object? Resolve(NavigationState state, CancellationToken ct)
    {
        if (state.Current.Parent is not IOverrideNextNavigatable overrideNext)
        {
            return null;
        }

        // This is logged before GetNext runs, so the entry appears even when GetNext returns null.
        LogOverrideNextParent(state.Current.Name);
        return overrideNext.GetNext();
    }

    [LoggerMessage(Level = LogLevel.Debug, Message = "Overriding current parent for '{Segment}' with it's specified child")]
    partial void LogOverrideNextParent(string segment);
}
