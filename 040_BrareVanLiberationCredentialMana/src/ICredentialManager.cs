/*
 * The contract for reading, saving and deleting a named credential; Get returns null when nothing
 * could be read.
 */
namespace BrareVan.Liberation.CredentialManager.Credential
{
    public interface ICredentialManager
    {
        Credential? Get(string name);

        CredentialOperationResult Save(string name, string userName, string credential);

        CredentialOperationResult Delete(string name);
    }
}
