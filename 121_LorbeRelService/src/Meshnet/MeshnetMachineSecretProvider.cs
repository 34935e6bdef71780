/*
 * Returns the meshnet machine secret from storage, and on first use creates a random 32-byte key
 * and saves it, so later calls read back the same key.
 */
using LorbeRel.Service.Meshnet.Interfaces;
using LorbeRel.Service.Settings.Storage.Meshnet.Interfaces;
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace LorbeRel.Service.Meshnet
{
    public class MeshnetMachineSecretProvider : IMeshnetMachineSecretProvider
    {
        private readonly IMeshnetMachineSecretStorage _storage;

        public MeshnetMachineSecretProvider(IMeshnetMachineSecretStorage storage)
        {
            _storage = storage;
        }

        public async Task<byte[]?> Get()
        {
            byte[]? key = await _storage.Get();
            // A null result means storage has no key file yet; a read failure throws from storage
            // instead of reaching this branch.
            if (key == null)
            {
                key = GenerateMachineSecret();
                await _storage.Save(key);
            }

            return key;
        }

        private static byte[] GenerateMachineSecret()
        {
            return RandomNumberGenerator.GetBytes(32);
        }
    }
}
