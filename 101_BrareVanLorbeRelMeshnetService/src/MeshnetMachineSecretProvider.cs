/*
 * Returns a 32-byte machine secret from storage. If storage returns null, it generates a random
 * secret, saves it, and returns it, so later calls read the saved one.
 */
using System.Security.Cryptography;
using BrareVan.LorbeRel.Meshnet.Service.Interfaces;
using BrareVan.LorbeRel.Meshnet.Service.Storage.Interfaces;

namespace BrareVan.LorbeRel.Meshnet.Service;

public class MeshnetMachineSecretProvider : IMeshnetMachineSecretProvider
{
    private IMeshnetMachineSecretStorage _storage;

    public MeshnetMachineSecretProvider(IMeshnetMachineSecretStorage storage)
    {
        _storage = storage;
    }

    public async Task<byte[]> Get()
    {
        var key = await _storage.Get();

        if (key is null)
        {
            key = GenerateMachineSecret();
            await _storage.Save(key);
        }

        return key;
    }

    private static byte[] GenerateMachineSecret()
    {
        // Gets 32 bytes (256 bits) from the cryptographic random number generator.
        return RandomNumberGenerator.GetBytes(32);
    }
}
