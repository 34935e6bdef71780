/*
 * Read-only pair of private and public key strings, fixed by the primary constructor.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;

public class MeshnetKeyPair(string privateKey, string publicKey)
{
    public string PrivateKey { get; } = privateKey;
    public string PublicKey { get; } = publicKey;
}
