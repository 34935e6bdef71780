/*
 * Stores the meshnet machine identifier as encrypted text in Meshnet\meshnetIdentifier.config
 * under the program data folder. GetMachineUuid and Save run inside one lock, so a read never
 * overlaps a write within this instance. Reading returns null when the file is missing. IO and
 * access errors on read, IO errors on save, and any error on delete are rethrown as
 * LorbeRelServiceException.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Infrastructure.DeviceKeys.Storage;
using LorbeRel.Service.Contracts.Exceptions;
using LorbeRel.Shared;
using System;
using System.IO;

namespace LorbeRel.Service.Settings.Storage.Meshnet
{
    public class MeshnetMachineUuidStorage : IMeshnetUuidStorage
    {
        private readonly string _location;
        private readonly ILogger _logger;
        /// <summary>
        /// Shared by GetMachineUuid and Save so that only one of them touches the file at a time.
        /// </summary>
        private readonly object _lock = new();

        public MeshnetMachineUuidStorage(IDirectoryPathProvider pathProvider, ILoggerFactory loggerFactory)
        {
            _location = Path.Combine(pathProvider.GetProgramDataPath(), "Meshnet", "meshnetIdentifier.config");
            _logger = loggerFactory.CreateLogger<MeshnetMachineUuidStorage>();
        }

        public string? GetMachineUuid()
        {
            lock (_lock)
            {
                try
                {
                    // Returns null rather than throwing, and the provider takes that as "nothing
                    // stored" and generates a new identifier.
                    if (!File.Exists(_location))
                    {
                        _logger.LogInformation("Failed to get machine UUID. Provided location does not exists.");
                        return null;
                    }

                    // The file holds ciphertext from StringEncryptionHelpers.Encrypt, written by
                    // Save.
                    return StringEncryptionHelpers.Decrypt(File.ReadAllText(_location));
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    throw new LorbeRelServiceException("Failed to read file: " + _location, e);
                }
            }
        }

        public void Save(string key)
        {
            lock (_lock)
            {
                try
                {
                    _logger.LogInformation($"Saving meshnet machine UUID");
                    // Ensures the Meshnet folder exists before writing.
                    FileUtils.CreateFolderIfNonExisting(_location, _logger);
                    // WriteAllText replaces any earlier identifier in full.
                    File.WriteAllText(_location, StringEncryptionHelpers.Encrypt(key));
                }
                catch (IOException e)
                {
                    throw new LorbeRelServiceException($"Unable to save meshnet machine UUID", e);
                }
            }
        }

        public void DeleteUuid()
        {
            try
            {
                FileUtils.DeleteFileSafe(_location);
            }
            catch (Exception e)
            {
                throw new LorbeRelServiceException("Failed to delete Meshnet UUID", e);
            }
        }
    }
}
