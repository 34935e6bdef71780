/*
 * Contract for getting, saving and deleting named credentials; save and delete report their
 * outcome as a boolean.
 */
using BrareVan.Liberation.CredentialManager.Credential;

namespace BrareVan.LorbeRel.Security.Authentication;

internal interface ICredentialManagerWrapper
{
    Credential Get(string name);
    bool Save(string name, string userName, string credential);
    bool Delete(string name);
}
