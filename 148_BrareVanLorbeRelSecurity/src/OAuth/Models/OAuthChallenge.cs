/*
 * Immutable pair: Challenge is sent to StartAuthenticate, and Verifier is later sent to GetToken
 * for the same attempt.
 */
namespace BrareVan.LorbeRel.Security.OAuth.Models
{
    internal class OAuthChallenge
    {
        public string Verifier { get; }
        public string Challenge { get; }

        public OAuthChallenge(string verifier, string challenge)
        {
            Verifier = verifier;
            Challenge = challenge;
        }
    }
}
