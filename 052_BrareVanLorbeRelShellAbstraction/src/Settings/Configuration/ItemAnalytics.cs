namespace BrareVan.LorbeRel.Shell.Abstractions.Settings.Configuration;

/// <summary>
/// Each value is an analytics target name. A null value presumably means no event is sent for that
/// action.
/// </summary>
public sealed record ItemAnalytics
{
    /// <summary>
    /// Gets or sets the analytics target for click.
    /// </summary>
    public string? OnClick { get; set; }

    /// <summary>
    /// Gets or sets the analytics target for from reference.
    /// </summary>
    public string? FormReference { get; set; }
}
