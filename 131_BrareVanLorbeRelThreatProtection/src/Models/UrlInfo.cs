using System;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

/// <summary>
/// Represents detected domain that should be filtered.
/// </summary>
public class UrlInfo
{
    /// <summary>
    /// Gets or sets web category id of the url.
    /// </summary>
    public int UrlId { get; set; }

    /// <summary>
    /// Gets or sets the actual url.
    /// </summary>
    public required string Url { get; set; }

    /// <summary>
    /// Gets or sets filter state of current url.
    /// </summary>
    public FilterState FilterState { get; set; }

    /// <summary>
    /// Gets or sets timestamp for latest event of domain detection.
    /// </summary>
    public DateTimeOffset Timestamp { get; set; }
}
