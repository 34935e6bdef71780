namespace BrareVan.LorbeRel.Security.Contracts.Tokens.Events;

/// <summary>
/// Event to detect that token renewal has started
/// </summary>
public sealed record TokenRenewalInitiated : TimestampedEvent;
