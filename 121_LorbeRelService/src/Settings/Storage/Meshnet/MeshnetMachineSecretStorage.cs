/*
 * Persists the meshnet machine secret as an encrypted file under the program data folder at
 * Meshnet\secretKey.enc. Get returns null when the file is missing, and Save encrypts with
 * MachineProtectedData and creates the folder if needed. Read failures of the IO or access-denied
 * kind, and save failures of the IO kind, are rethrown as LorbeRelServiceException.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.OS.Crypto;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Service.Contracts.Exceptions;
using LorbeRel.Service.Settings.Storage.Meshnet.Interfaces;
using LorbeRel.Shared;
using System;
using System.IO;
using System.Threading.Tasks;

namespace LorbeRel.Service.Settings.Storage.Meshnet
{
    public class MeshnetMachineSecretStorage : IMeshnetMachineSecretStorage
    {
        private readonly string _location;
        private ILogger<MeshnetMachineSecretStorage> _logger;

        public MeshnetMachineSecretStorage(
            ILogger<MeshnetMachineSecretStorage> logger,
            IDirectoryPathProvider pathProvider)
        {
            _logger = logger;
            _location = Path.Combine(pathProvider.GetProgramDataPath(), "Meshnet", "secretKey.enc");
        }

        public async Task<byte[]?> Get()
        {
            try
            {
                // A missing file is an expected state, logged and returned as null so the caller
                // can create a new key.
                if (!File.Exists(_location))
                {
                    _logger.LogInformation("Failed to get machine secret key. Provided location does not exist.");
                    return null;
                }

                // Only IOException and UnauthorizedAccessException are wrapped below; any
                // exception thrown by decryption propagates unchanged.
                return MachineProtectedData.Decrypt(await File.ReadAllBytesAsync(_location));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                throw new LorbeRelServiceException("Failed to read file at " + _location, e);
            }
        }

        public async Task Save(byte[] key)
        {
            try
            {
                _logger.LogInformation("Saving meshnet machine secret key");
                var encrypted = MachineProtectedData.Encrypt(key);
                // The Meshnet folder may not exist yet, and WriteAllBytesAsync would throw without
                // it.
                FileUtils.CreateFolderIfNonExisting(_location, _logger);
                await File.WriteAllBytesAsync(_location, encrypted);
            }
            catch (IOException e)
            {
                throw new LorbeRelServiceException("Unable to save meshnet machine secret key", e);
            }
        }
    }
}
