namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.WebProtection;

/// <summary>
/// Represents a request for Web Protection status.
/// Used for checking whether the Web Protection feature is turned on or off.
/// </summary>
public record IsWebProtectionEnabled;
