using System;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Models;

/// <summary>
/// A URL the web protection detected under a referrer, as the UI shows it.
/// </summary>
public class DetectedUrl
{
    public int Id { get; set; }
    public string Url { get; set; } = string.Empty;
    public BlockableCategory ThreatCategory { get; set; }
    public bool IsAllowlisted { get; set; }
    public DateTimeOffset TimeStamp { get; set; }
    public int ReferrerId { get; set; }
}
