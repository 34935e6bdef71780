namespace ThreatProtectionService.Core.Interfaces.Token;

/// <summary>
/// Asks the app for its access token over the pipe.
/// </summary>
public interface ITokenIpcClient
{
    Task<string> GetAccessToken(CancellationToken ct);
}
