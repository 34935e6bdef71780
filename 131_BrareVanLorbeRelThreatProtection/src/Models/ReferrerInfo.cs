namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

/// <summary>
/// Represents groups of URLs associated with one specific referrer domain, which are encountered when browsing.
/// Those URLs will not be blocked by Web Protection even if being in the <see cref="WebCategory"/> that is blocked by the user.
/// </summary>
public class ReferrerInfo
{
    /// <summary>
    /// Gets or sets referrer domain associated with certain list of urls.
    /// </summary>
    public required string Category { get; set; }

    /// <summary>
    /// Gets or sets list of urls, which are associated with specific referrer domain.
    /// </summary>
    public required UrlInfo[] Urls { get; set; }
}
