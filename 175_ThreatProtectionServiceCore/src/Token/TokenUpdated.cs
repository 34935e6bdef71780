namespace ThreatProtectionService.Core.Token;

/// <summary>
/// Published when the app hands the service a new access token.
/// </summary>
public record TokenUpdated(string AccessToken);
