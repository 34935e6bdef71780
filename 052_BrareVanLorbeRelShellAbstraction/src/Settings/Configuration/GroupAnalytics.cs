namespace BrareVan.LorbeRel.Shell.Abstractions.Settings.Configuration;

/// <summary>
/// Only the show event is tracked for groups.
/// </summary>
public sealed record GroupAnalytics
{
    /// <summary>
    /// Gets or sets the analytics target for view show.
    /// </summary>
    public string? OnShow { get; set; }
}
