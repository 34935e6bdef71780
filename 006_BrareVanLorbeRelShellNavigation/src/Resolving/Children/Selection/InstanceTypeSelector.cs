/*
 * Chooses the first child whose runtime type matches the current segment. A match is either a
 * case-insensitive comparison of the type's simple name with the segment name, or equality with
 * the configured view model type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Resolving.Children.Selection;

/// <summary>
/// Selects an instance as a child by it's name or type.
/// </summary>
internal partial class InstanceTypeSelector(ILogger<InstanceTypeSelector> logger) : IChildSelector
{
    private readonly ILogger<InstanceTypeSelector> _logger = logger;

    /// <inheritdoc/>
    public object? Select(IEnumerable<object?> children, NavigationState state)
    {
        // FirstOrDefault stops at the first match, so the finder's order decides between several
        // matching children. The result is null when none match.
        return children.FirstOrDefault(child => IsMatch(state, child));
    }
    
    private bool IsMatch(NavigationState state, object child)
    {
        var instanceType = child.GetType();
        
        // For example, a segment named "settingsviewmodel" matches a child of type
        // SettingsViewModel. Type.Name is the simple name, so the namespace is ignored.
        var isNameMatch = string.Equals(state.Current.Name, instanceType.Name, StringComparison.OrdinalIgnoreCase);
        var isTypeMatch = instanceType == state.Current.Configuration.ViewModelType;

        if (isNameMatch)
        {
            LogMatchedChildByName(instanceType.Name);
        }
        if (isTypeMatch)
        {
            LogMatchedChildByType(instanceType.Name);
        }

        return isNameMatch || isTypeMatch;
    }
    
    [LoggerMessage(Level = LogLevel.Debug, Message = "Matched child by name '{name}'")]
    partial void LogMatchedChildByName(string name);
    
    [LoggerMessage(Level = LogLevel.Debug, Message = "Matched child by type '{type}'")]
    partial void LogMatchedChildByType(string type);
}
