/*
 * Declares per-user meshnet key operations: generating a pair, reading the private or public key,
 * deleting keys, and checking for valid keys.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;

namespace BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;

public interface IMeshnetKeyProvider
{
    Task<MeshnetKeyPair> GenerateKeys(int userId);
    Task<string?> GetPrivateKey(int userId);
    Task<string?> GetPublicKey(int userId);
    void DeleteKeys();
    Task<bool> ValidKeysExists(int userId);
}
