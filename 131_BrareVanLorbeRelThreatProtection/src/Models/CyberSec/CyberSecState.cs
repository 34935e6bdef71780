namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

/// <summary>
/// Represents a CyberSec state response message.
/// </summary>
/// <param name="CyberSecEnabled">Current CyberSec state.</param>
public readonly record struct CyberSecState(bool CyberSecEnabled);
