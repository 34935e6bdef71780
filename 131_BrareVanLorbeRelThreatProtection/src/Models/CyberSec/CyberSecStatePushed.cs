namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

/// <summary>
/// Represents the state of CyberSec protection that is pushed.
/// </summary>
/// <param name="CyberSecEnabled">Indicates whether CyberSec protection is enabled.</param>
public readonly record struct CyberSecStatePushed(bool CyberSecEnabled);
