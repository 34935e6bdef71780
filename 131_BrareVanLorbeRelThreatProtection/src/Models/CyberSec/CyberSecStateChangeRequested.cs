namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

/// <summary>
/// Represents response when CyberSec state change is requested from UI to Kernel.
/// </summary>
/// <param name="Enable">The target value to set.</param>
/// <param name="ProtectPillarEnabled">Request is from Phase 2 feature.</param>
public readonly record struct CyberSecStateChangeRequested(bool Enable, bool ProtectPillarEnabled);
