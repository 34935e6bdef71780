namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

/// <summary>
/// Represents a request for CyberSec state.
/// </summary>
/// <remarks>
/// Used for checking whether the CyberSec feature is turned on or off.
/// </remarks>
public readonly record struct GetCyberSecActiveState;
