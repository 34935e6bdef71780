/*
 * Finds the object to activate among a parent's children using two injected sets of strategies.
 * Each finder in turn lists candidate children from the state, and every selector is tried on that
 * list until one returns a non-null child. The first match wins. If nothing matches, a warning is
 * logged and null is returned.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Navigation.Resolving.Children.Finding;
using BrareVan.LorbeRel.Shell.Navigation.Resolving.Children.Selection;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Resolving.Children;

/// <summary>
/// Resolves an instance as a child within a parent.
/// </summary>
internal partial class ChildInParentInstanceResolver(
    IEnumerable<IChildFinder> childFinders, 
    IEnumerable<IChildSelector> childSelectors,
    ILogger<ChildInParentInstanceResolver> logger) : IActivationInstanceResolver
{
    private readonly ILogger<ChildInParentInstanceResolver> _logger = logger;

    /// <inheritdoc/>
    public object? Resolve(NavigationState state)
    {
        foreach (var childFinder in childFinders)
        {
            // The list is materialized once, so all selectors see the same candidates and a lazy
            // finder is enumerated a single time.
            var children = childFinder.Find(state).ToArray();
            if (children.Length == 0)
            {
                continue;
            }

            foreach (var child in childSelectors)
            {
                var selected = child.Select(children, state);
                if (selected != null)
                {
                    LogFoundChildInstanceToActivate(selected);
                    return selected;
                }                
            }
        }

        // This is reached both when no finder produced children and when the selectors rejected
        // every candidate.
        LogNoChildrenFound();
        return null;
    }

    [LoggerMessage(Level = LogLevel.Warning, Message = "No children found")]
    partial void LogNoChildrenFound();
    
    [LoggerMessage(Level = LogLevel.Debug, Message = "Found a child instance to activate, '{instance}'")]
    partial void LogFoundChildInstanceToActivate(object instance);
}
