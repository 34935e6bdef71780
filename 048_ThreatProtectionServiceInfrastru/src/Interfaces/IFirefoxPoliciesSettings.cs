namespace ThreatProtectionService.Infrastructure.Interfaces;

/// <summary>
/// Single operation that enables enterprise roots in Firefox policy settings.
/// </summary>
public interface IFirefoxPoliciesSettings
{
    void EnableEnterpriseRoots();
}
