// Stand-in for the Windows Credential Manager (advapi32 CredRead/CredWrite/CredDelete), which exists
// only on Windows. Compiled into BrareVan.Liberation.CredentialManager; CredentialManager hands its
// calls here when !OperatingSystem.IsWindows(). One store per process, kept in memory only.
using System.Collections.Concurrent;

namespace BrareVan.Liberation.CredentialManager.Credential;

internal sealed class InMemoryCredentialManager : ICredentialManager
{
    private const int ErrorNotFound = 1168;
    private static readonly ConcurrentDictionary<string, Credential> Store = new(StringComparer.OrdinalIgnoreCase);

    public static readonly InMemoryCredentialManager Instance = new();

    public Credential? Get(string name) =>
        Store.TryGetValue(name, out var stored) ? new Credential { UserName = stored.UserName, Secret = stored.Secret } : null;

    public CredentialOperationResult Save(string name, string userName, string credential)
    {
        Store[name] = new Credential { UserName = string.IsNullOrWhiteSpace(userName) ? null! : userName, Secret = credential };
        return new CredentialOperationResult(CredentialOperationResultType.Success, 0);
    }

    public CredentialOperationResult Delete(string name) =>
        Store.TryRemove(name, out _)
            ? new CredentialOperationResult(CredentialOperationResultType.Success, 0)
            : new CredentialOperationResult(CredentialOperationResultType.NotFound, ErrorNotFound);
}
