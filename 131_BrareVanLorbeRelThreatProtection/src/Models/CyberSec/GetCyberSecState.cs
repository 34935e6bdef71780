namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

/// <summary>
/// Asks whether the CyberSec (DNS filtering) feature is turned on; answered with a bool.
/// </summary>
public readonly record struct GetCyberSecState;
