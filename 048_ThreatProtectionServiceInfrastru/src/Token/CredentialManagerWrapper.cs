using BrareVan.Liberation.CredentialManager.Credential;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.Token;

/// <summary>
/// Reads the stored credential; a missing one reads as an empty credential.
/// </summary>
public sealed class CredentialManagerWrapper : ICredentialManagerWrapper
{
    private readonly ICredentialManager _credentialManager;

    public CredentialManagerWrapper(ICredentialManager credentialManager)
    {
        _credentialManager = credentialManager;
    }

    public Credential Get(string credentialName) => _credentialManager.Get(credentialName) ?? new Credential();
}
