namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;

/// <summary>
/// Represents an event indicating that the threat protection web protection start is currently being
/// initiated but has not been completed yet.
/// </summary>
public record ThreatProtectionWebProtectionIsStartPending;
