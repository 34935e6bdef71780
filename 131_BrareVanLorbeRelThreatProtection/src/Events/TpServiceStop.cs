namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;

/// <summary>
/// Asks the runner to stop the Threat Protection service; answered with its ServiceState.
/// </summary>
public readonly record struct TpServiceStop;
