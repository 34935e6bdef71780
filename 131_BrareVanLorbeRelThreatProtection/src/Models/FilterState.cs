namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

/// <summary>
/// The user's filter on a detected url.
/// </summary>
public enum FilterState
{
    None,
    Allow,
    Block,
    AllowOverride,
}
