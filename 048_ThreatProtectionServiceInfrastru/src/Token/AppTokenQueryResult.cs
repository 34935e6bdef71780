namespace ThreatProtectionService.Infrastructure.Token;

public enum AppTokenQueryOutcome { Success, NoToken, PipeError, Failed }

/// <summary>
/// The app's answer to a token query, with how long it took.
/// </summary>
public sealed record AppTokenQueryResult(AppTokenQueryOutcome Outcome, string? Token, TimeSpan Elapsed, Exception? Failure = null);

public class TokenException(string message, Exception? inner) : Exception(message, inner);
