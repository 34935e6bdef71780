/*
 * Stores the Meshnet machine UUID as encrypted text in meshnetIdentifier.config, inside a Meshnet
 * folder under the program data path. GetMachineUuid returns null if the file is missing and
 * otherwise decrypts its content. Save encrypts the UUID and overwrites the file after creating
 * the folder, and DeleteUuid removes the file. Reads and writes go through one lock per instance,
 * and file errors are rethrown as LorbeRelServiceException.
 */
using System;
using System.IO;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Infrastructure.DeviceKeys.Storage;
using BrareVan.LorbeRel.Meshnet.Service.Storage.Interfaces;
using LorbeRel.Service.Contracts.Exceptions;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Meshnet.Service.Storage;

/// <summary>
/// Implementation of <see cref="IMeshnetUuidStorage"/> interface which uses file storage to store endpoint uuid.
/// </summary>
public class MeshnetMachineUuidStorage : IMeshnetUuidStorage
{
    private readonly ILogger<MeshnetMachineUuidStorage> _logger;
    private readonly string _location;
    /// <summary>
    /// Serializes GetMachineUuid and Save within this instance, so a read never overlaps a
    /// concurrent Save on the same object.
    /// </summary>
    private readonly object _lock;

    public MeshnetMachineUuidStorage(IDirectoryPathProvider pathProvider, ILogger<MeshnetMachineUuidStorage> logger)
    {
        _location = Path.Combine(pathProvider.GetProgramDataPath(), "Meshnet", "meshnetIdentifier.config");
        _lock = new object();
        _logger = logger;
    }
    
    /// <summary>
    /// Returns endpoint uuid.
    /// </summary>
    /// <returns>Endpoint uuid.</returns>
    public string? GetMachineUuid()
    {
        lock (_lock)
        {
            try
            {
                if (!File.Exists(_location))
                {
                    _logger.LogInformation("Failed to get machine UUID - provided location does not exist");
                    return null;
                }

                // The entire file content goes to StringEncryptionHelpers.Decrypt, so the file
                // must hold nothing but the encrypted string that Save writes.
                return StringEncryptionHelpers.Decrypt(File.ReadAllText(_location));
            }
            catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
            {
                // IO and access-denied errors are wrapped with the path; other exceptions
                // propagate.
                throw new LorbeRelServiceException($"Failed to read file: {_location}", exception);
            }
        }
    }
    
    /// <summary>
    /// Saves endpoint uuid.
    /// </summary>
    /// <param name="key">Endpoint uuid.</param>
    public void Save(string key)
    {
        lock (_lock)
        {
            try
            {
                _logger.LogInformation("Saving Meshnet machine UUID");
                FileUtils.CreateFolderIfNonExisting(_location, _logger);
                // WriteAllText replaces any existing UUID instead of appending to it.
                File.WriteAllText(_location, StringEncryptionHelpers.Encrypt(key));
            }
            catch (IOException exception)
            {
                // Only IOException is wrapped, so an UnauthorizedAccessException from the write
                // reaches the caller unchanged.
                throw new LorbeRelServiceException("Unable to save meshnet machine UUID", exception);
            }
        }
    }

    public void DeleteUuid()
    {
        // Any exception from the delete, not only IO errors, is wrapped in
        // LorbeRelServiceException.
        try
        {
            FileUtils.DeleteFileSafe(_location);
        }
        catch (Exception exception)
        {
            throw new LorbeRelServiceException("Failed to delete Meshnet UUID", exception);
        }
    }
}
