/*
 * Lists the children of a current parent that implements INavigationContainer, and returns an
 * empty sequence for any other parent.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Resolving.Children.Finding;

/// <summary>
/// Attempts to resolve children from navigation containers.
/// </summary>
internal partial class NavigationContainerChildFinder(ILogger<NavigationContainerChildFinder> logger) : IChildFinder
{
    private readonly ILogger<NavigationContainerChildFinder> _logger = logger;

    /// <inheritdoc/>
    public IEnumerable<object?> Find(NavigationState state)
    {
        if (state.Current.Parent is not INavigationContainer navigationContainer)
        {
            LogNotANavigationContainer();
            // Find is not an iterator, so the type check and log happen as soon as it is called.
            // ChildInParentInstanceResolver skips an empty result and moves to its next finder.
            return [];
        }
        
        return navigationContainer.GetChildren();
    }
    
    [LoggerMessage(Level = LogLevel.Debug, Message = "Not a navigation container")]
    partial void LogNotANavigationContainer();
}
