/*
 * Contract for initializing with an access token, checking configuration, reading a version, and
 * tearing down.
 */
namespace ThreatProtectionService.Infrastructure.Interfaces.Wrapper;

public interface IStick
{
    void Init(string accessToken);
    bool IsConfigured();
    string GetVersion();
    void Destroy();
}
