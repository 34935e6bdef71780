namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;

/// <summary>
/// Published in the app when the runner started or stopped the Threat Protection service.
/// </summary>
public sealed record ThreatProtectionServiceStatusChanged(ThreatProtectionServiceState State);
