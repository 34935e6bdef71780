namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;

/// <summary>
/// Represents an event indicating that the threat protection web protection has successfully
/// started.
/// </summary>
public record ThreatProtectionWebProtectionIsStarted;
