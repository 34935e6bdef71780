namespace BrareVan.LorbeRel.Security.Contracts.Tokens.Events;

/// <summary>
/// Event will be triggered when token renewal fails
/// </summary>
public sealed record TokenRenewalFailed : TimestampedEvent;
