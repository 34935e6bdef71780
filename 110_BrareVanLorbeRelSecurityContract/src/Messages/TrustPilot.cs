namespace BrareVan.LorbeRel.Security.Contracts.Messages;

/// <summary>
/// Represents an intent to open TrustPilot market page.
/// </summary>
public readonly record struct TrustPilot;
