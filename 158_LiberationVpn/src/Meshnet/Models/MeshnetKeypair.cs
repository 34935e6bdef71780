/*
 * Immutable pair of private and public key strings, stored exactly as given with no checks.
 */
namespace Liberation.Vpn.Meshnet.Models
{
    public class MeshnetKeyPair
    {
        public string PrivateKey { get; }
        public string PublicKey { get; }

        public MeshnetKeyPair(string privateKey, string publicKey)
        {
            PrivateKey = privateKey;
            PublicKey = publicKey;
        }
    }
}
