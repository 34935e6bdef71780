namespace ThreatProtectionService.Core.Interfaces;

/// <summary>
/// A consumer of the app's access token; SetTokenHandler hands every new token to each one.
/// </summary>
public interface IRequireToken
{
    void SetToken(string token);
}
