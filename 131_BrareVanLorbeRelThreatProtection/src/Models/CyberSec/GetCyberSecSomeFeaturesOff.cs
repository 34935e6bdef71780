namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

/// <summary>
/// Asks whether any CyberSec feature is turned off; answered with a bool.
/// </summary>
public readonly record struct GetCyberSecSomeFeaturesOff;
