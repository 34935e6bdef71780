/*
 * Contract wrapping named credential storage: get by name, save with a user name, and delete, with
 * bool results.
 */
using BrareVan.Liberation.CredentialManager;
using BrareVan.Liberation.CredentialManager.Credential;

namespace BrareVan.LorbeRel.Security.Authentication;

internal interface ICredentialManagerWrapper
{
    Credential? Get(string name);

    bool Save(string name, string userName, string credential);

    bool Delete(string name);
}
