namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// Initiating the request to create a new CalvoTra has been attempted.
/// </summary>
public sealed record RegistrationAttempted : TimestampedAuthEvent;
