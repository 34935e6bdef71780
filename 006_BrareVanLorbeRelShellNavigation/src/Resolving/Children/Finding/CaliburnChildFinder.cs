/*
 * Lists the children of a current parent that is a Caliburn.Micro IConductor, and yields nothing
 * for any other parent.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Resolving.Children.Finding;

/// <summary>
/// Attempts to find children in <see cref="IConductor"/> type parents.
/// </summary>
internal partial class CaliburnChildFinder(ILogger<CaliburnChildFinder> logger) : IChildFinder
{
    private readonly ILogger<CaliburnChildFinder> _logger = logger;

    /// <inheritdoc/>
    public IEnumerable<object?> Find(NavigationState state)
    {
        if (state.Current.Parent is not IConductor conductor)
        {
            LogNotACaliburnConductor();
            // Because Find is an iterator, the type check and this log run only when the caller
            // enumerates the result, not when Find is called.
            yield break;
        }

        foreach (var item in conductor.GetChildren())
        {
            yield return item;
        }
    }

    [LoggerMessage(Level = LogLevel.Debug, Message = "Not a caliburn conductor")]
    partial void LogNotACaliburnConductor();
}
