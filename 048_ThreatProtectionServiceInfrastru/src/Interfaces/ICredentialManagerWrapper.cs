using BrareVan.Liberation.CredentialManager.Credential;

namespace ThreatProtectionService.Infrastructure.Interfaces;

/// <summary>
/// Looks up a stored credential by its name.
/// </summary>
public interface ICredentialManagerWrapper
{
    Credential Get(string credentialName);
}
