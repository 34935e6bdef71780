namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

/// <summary>
/// Represents the web category names and its enable status.
/// </summary>
public class WebCategory
{
    /// <summary>
    /// Gets or sets the name of the category.
    /// </summary>
    public required string Category { get; set; }

    /// <summary>
    /// Gets or sets the enable state of the category.
    /// </summary>
    public bool Enabled { get; set; }

    /// <summary>
    /// Gets or sets the unique id of web category.
    /// </summary>
    public int Id { get; set; }
}
