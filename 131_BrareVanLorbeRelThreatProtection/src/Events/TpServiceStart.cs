namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;

/// <summary>
/// Asks the runner to start the Threat Protection service at the given version; answered with its ServiceState.
/// </summary>
public record TpServiceStart(string Version);
