/*
 * Immutable pair of private and public key strings. The constructor stores both without any
 * checks.
 */
namespace BrareVan.LorbeRel.Connection.Common.Meshnet.Models;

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
