/*
 * Holds one step of a navigation: the URI segment, its target configuration, arguments, parent and
 * created instance, plus the service scope of that instance.
 */
using System.Diagnostics.CodeAnalysis;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Registration;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace BrareVan.LorbeRel.Shell.Navigation.State;

internal sealed record NavigationRequestSegment
{
    public required NavigationSegment Segment { get; init; }
    public required NavigationTargetConfiguration Configuration { get; init; }
    public string Name => Segment?.Name ?? string.Empty;
    public required object? Args { get; init; }
    public required object? Parent { get; init; }
    public required object? Instance { get; init; }
    public required ICombinedServiceScope InstanceServiceScope { get; init; }
    /// <summary>
    /// A null Segment marks the end of the navigation; Name then yields an empty string.
    /// </summary>
    public bool IsFinished() => Segment is null;

    public override string ToString() => $"Name: '{Name}', Type: '{Instance?.GetType().Name}'";
}
