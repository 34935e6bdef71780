using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Validation;

/// <summary>
/// Represents a request to validate a navigation segment.
/// </summary>
/// <param name="Uri">The full navigation URI.</param>
/// <param name="CurrentSegment">The current segment being validated.</param>
public sealed record ValidationRequest(NavigationUri Uri, NavigationSegment CurrentSegment);
