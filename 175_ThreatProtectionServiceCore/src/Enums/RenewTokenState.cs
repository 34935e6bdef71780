namespace ThreatProtectionService.Core.Enums;

/// <summary>
/// Codes of a token renewal as TokenService returns them.
/// </summary>
public enum RenewTokenState { Renewed = 0, NotFoundRetryScheduled = -1, Unchanged = -2, Failed = -3 }
