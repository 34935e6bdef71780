namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

/// <summary>
/// Represents a request to change CyberSec state.
/// </summary>
/// <param name="Enable">The target value to set.</param>
/// <param name="ProtectPillarEnabled">The Phase 2 state.</param>
public readonly record struct ChangeCyberSecState(bool Enable, bool ProtectPillarEnabled);
