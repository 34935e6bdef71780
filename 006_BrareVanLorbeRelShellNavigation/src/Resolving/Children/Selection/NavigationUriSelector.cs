/*
 * Chooses the first child that implements INavigatableSegment and whose Segment equals the current
 * request segment, and returns null when none does.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Resolving.Children.Selection;

/// <summary>
/// Selects an instance as a child by its segment option.
/// </summary>
internal partial class NavigationUriSelector(ILogger<NavigationUriSelector> logger) : IChildSelector
{
    private readonly ILogger<NavigationUriSelector> _logger = logger;

    /// <inheritdoc/>
    public object? Select(IEnumerable<object?> children, NavigationState state)
    {
        foreach (var child in children)
        {
            // This is the static object.Equals, so two null segments count as a match, while
            // non-null segments compare by the segment type's own Equals.
            if (child is INavigatableSegment navigatable && Equals(state.Current.Segment, navigatable.Segment))
            {
                LogMatchedSegment(state.Current.Segment);
                return child;
            }
        }

        return null;
    }

    [LoggerMessage(Level = LogLevel.Debug, Message = "Matched navigatable segment '{name}'")]
    partial void LogMatchedSegment(Abstractions.Navigation.Uri.NavigationSegment name);
}
