namespace BrareVan.LorbeRel.Shell.Abstractions.Settings.Configuration;

/// <summary>
/// These targets cover the lifecycle of an inner view: showing it, showing it from a reference,
/// going back, and hiding it.
/// </summary>
public sealed record InnerItemAnalytics
{
    /// <summary>
    /// Gets or sets the analytics target for view show.
    /// </summary>
    public string? OnShow { get; set; }

    /// <summary>
    /// Gets or sets the analytics target for view show from reference.
    /// </summary>
    public string? OnShowFromReference { get; set; }

    /// <summary>
    /// Gets or sets the analytics target for view back form reference.
    /// </summary>
    public string? OnBackFormReference { get; set; }

    /// <summary>
    /// Gets or sets the analytics target for view hide.
    /// </summary>
    public string? OnHide { get; set; }
}
