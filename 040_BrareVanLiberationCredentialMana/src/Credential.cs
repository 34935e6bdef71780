/*
 * A plain user name and secret pair returned by Get; either may be null.
 */
namespace BrareVan.Liberation.CredentialManager.Credential
{
    public class Credential
    {
        public string UserName {get;set;}
        public string Secret {get;set;}
    };
}
