using System.Linq;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Registration;

namespace BrareVan.LorbeRel.Shell.Navigation.State;

using Uri = BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri.NavigationUri;

/// <summary>
/// Represents the internal state of our navigation operation.
/// </summary>
internal sealed record NavigationState
{
    private readonly object? _args;

    /// <summary>
    /// Creates the navigation state.
    /// </summary>
    /// <param name="uri">The URI used for navigation.</param>
    /// <param name="args">The base arguments used for navigation.</param>
    /// <param name="options">The navigation options to apply.</param>
    public NavigationState(Uri uri, object? args, NavigationOptions options)
    {
        Uri = uri;
        _args = args;
        Options = options;
        // The first segment gets the original arguments only when it is also the last; with
        // segments A/B/C it starts with no arguments. First() throws when the URI has no segments.
        Current = new()
        {
            Args = uri.Segments.Count <= 1 ? args : null,
            Parent = null,
            Segment = uri.Segments.First(),
            Instance = null,
            InstanceServiceScope = null,
            Configuration = new NavigationTargetConfiguration()
        };
    }

    /// <summary>
    /// Gets the navigation uri.
    /// </summary>
    public Uri Uri { get; }
    /// <summary>
    /// Gets the navigation options.
    /// </summary>
    public NavigationOptions Options { get; }
    /// <summary>
    /// Gets the current navigation request segment.
    /// </summary>
    public NavigationRequestSegment Current { get; private set; }

    /// <summary>
    /// Sets the navigation target configuration.
    /// </summary>
    /// <param name="configuration">The configuration to set.</param>
    public void SetConfiguration(NavigationTargetConfiguration configuration)
    {
        // A null configuration falls back to an empty one, so later stages can read
        // Current.Configuration without a null check.
        Current = Current with
        {
            Configuration = configuration ?? new NavigationTargetConfiguration()
        };
    }
    /// <summary>
    /// Sets the current instance.
    /// </summary>
    /// <param name="instance">The instance to set.</param>
    public void SetInstance(object instance)
    {
        Current = Current with
        {
            Instance = instance
        };
    }
    /// <summary>
    /// Sets the instance service scope.
    /// </summary>
    /// <param name="scope">The service scope to use for the instance.</param>
    public void SetInstanceScope(ICombinedServiceScope scope)
    {
        Current = Current with
        {
            InstanceServiceScope = scope
        };
    }
    /// <summary>
    /// Sets the parent instance.
    /// </summary>
    /// <param name="instance">The instance to set.</param>
    public void SetParent(object? instance)
    {
        Current = Current with
        {
            Parent = instance
        };
    }
    /// <summary>
    /// Move to next navigation segment.
    /// </summary>
    public void MoveNext()
    {
        // Finds the current segment by equality and takes everything after it. If two segments are
        // equal, the first match wins, so a repeated segment can make the walk jump back.
        var otherSegments = Uri.Segments
            .SkipWhile(segment => segment != Current.Segment)
            .Skip(1)
            .ToArray();

        // With A/B/C, moving from A leaves [B, C] (length 2, no arguments); moving from B leaves
        // [C] (length 1), so C gets the original arguments. After C the array is empty and Segment
        // becomes null, which ends the walk.
        Current = Current with
        {
            Args = otherSegments.Length == 1 ? _args : null, // Only the last request will contain original navigation args.
            Parent = Current.Instance,
            Segment = otherSegments.FirstOrDefault(),
            Instance = null
        };
    }

    /// <summary>
    /// Completion is decided by the current segment, not by this record.
    /// </summary>
    public bool IsFinished() => Current.IsFinished();
}
