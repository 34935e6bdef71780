/*
 * Keeps the Meshnet machine secret key in secretKey.enc, inside a Meshnet folder under the program
 * data path, encrypted with MachineProtectedData. Get returns null when the file is missing and
 * otherwise reads and decrypts it. Save encrypts the key, creates the folder if needed and
 * overwrites the file.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Meshnet.Service.Storage.Interfaces;
using BrareVan.Liberation.OS.Crypto;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Service.Contracts.Exceptions;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Meshnet.Service.Storage;

/// <summary>
/// Implementation of <see cref="IMeshnetMachineSecretStorage"/> interface which uses file storage to store secret key.
/// </summary>
public class MeshnetMachineSecretStorage : IMeshnetMachineSecretStorage
{
    private readonly ILogger<MeshnetMachineSecretStorage> _logger;
    private readonly string _location;

    public MeshnetMachineSecretStorage(ILogger<MeshnetMachineSecretStorage> logger, IDirectoryPathProvider pathProvider)
    {
        _logger = logger;
        // The path is fixed at construction.
        _location = Path.Combine(pathProvider.GetProgramDataPath(), "Meshnet", "secretKey.enc");
    }
    
    /// <summary>
    /// Get machine secret key.
    /// </summary>
    /// <returns>Machine secret key.</returns>
    public async Task<byte[]?> Get()
    {
        try
        {
            // A missing file is a normal state: it is logged at information level and reported as
            // null rather than as an exception.
            if (!File.Exists(_location))
            {
                _logger.LogInformation("Failed to get machine secret key. Provided location does not exist");
                return null;
            }

            var bytes = await File.ReadAllBytesAsync(_location);

            return MachineProtectedData.Decrypt(bytes);
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
        {
            // Read and access-denied errors are both wrapped with the file path; other exceptions,
            // such as ones from decryption, propagate unchanged.
            throw new LorbeRelServiceException($"Failed to read file at {_location}", exception);
        }
    }
    
    /// <summary>
    /// Save machine secret key.
    /// </summary>
    /// <param name="key">Machine secret key.</param>
    public async Task Save(byte[] key)
    {
        // Only IOException is turned into LorbeRelServiceException here.
        try
        {
            _logger.LogInformation("Saving Meshnet machine secret key");
            // Encryption runs before any folder or file is touched, so a failure here leaves the
            // disk unchanged.
            var encryptedKey = MachineProtectedData.Encrypt(key);
            FileUtils.CreateFolderIfNonExisting(_location, _logger);
            await File.WriteAllBytesAsync(_location, encryptedKey);
        }
        catch (IOException exception)
        {
            throw new LorbeRelServiceException("Unable to save meshnet machine secret key", exception);
        }
    }
}
