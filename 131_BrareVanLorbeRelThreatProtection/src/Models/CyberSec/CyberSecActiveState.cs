namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

/// <summary>
/// Represents a CyberSec state request response.
/// </summary>
/// <param name="CyberSecActive">Current CyberSec state.</param>
public readonly record struct CyberSecActiveState(bool CyberSecActive);
