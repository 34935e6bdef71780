/*
 * Produces the meshnet machine identifier for a requested version. Generation tries, in order: a
 * stored value of the right version, a hardware-derived value with the "v2_" prefix (only for V2
 * with the feature flag on), the OS machine GUID, and finally a random GUID. GetMachineUuid only
 * generates and caches the value per version in _issuedUuids. SaveMachineUuid writes that cached
 * value, so calling GetMachineUuid and then SaveMachineUuid persists exactly what was returned.
 * DeleteUuid removes the stored file but leaves the cache as it is.
 */
using DeviceId;
using DeviceId.Windows;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.OS;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Logging;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Infrastructure.DeviceKeys.Storage;
using LorbeRel.Service.Contracts.Models.Settings;
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

namespace LorbeRel.Service.Meshnet
{
    public class MeshnetMachineUuidProvider : IMeshnetMachineUuidProvider
    {
        /// <summary>
        /// Marks identifiers built from hardware components, and is the only test of whether a
        /// stored value is a V2 identifier.
        /// </summary>
        private const string NewHardwareIdentifierPrefix = "v2_";
        private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _featureConfig;
        private readonly ILogger _log;
        private readonly IMeshnetUuidStorage _uuidStorage;
        private readonly IOsInfoRetriever _osInfoRetriever;
        private readonly ConcurrentDictionary<MeshnetMachineUuidVersion, string> _issuedUuids;

        public MeshnetMachineUuidProvider(
            IMeshnetUuidStorage uuidStorage,
            IOptionsMonitor<LorbeRelServiceFeatureConfig> featureConfig,
            IOsInfoRetriever osInfoRetriever,
            ILogger<MeshnetMachineUuidProvider> log
        )
        {
            _featureConfig = featureConfig;
            _log = log;
            _uuidStorage = uuidStorage;
            _osInfoRetriever = osInfoRetriever;
            _issuedUuids = new ConcurrentDictionary<MeshnetMachineUuidVersion, string>();
        }

        /// <summary>
        /// Reads the stored value as is, without generating or caching anything.
        /// </summary>
        public Task<string?> GetSavedUniqueMachineIdentifier()
        {
            return Task.FromResult(_uuidStorage.GetMachineUuid());
        }

        public Task<string?> GetMachineUuid(MeshnetMachineUuidVersion version)
        {
            var uuid = GenerateMachineUuid(version);
            // Each call regenerates and overwrites the cached value, so two calls can return
            // different random GUIDs when no stable source exists.
            _issuedUuids[version] = uuid;
            return Task.FromResult<string?>(uuid);
        }

        public void DeleteUuid()
        {
            _uuidStorage.DeleteUuid();
        }

        public void SaveMachineUuid(MeshnetMachineUuidVersion version)
        {
            // Reuses the value last returned for this version; it generates a new one only if
            // GetMachineUuid was never called for it.
            _uuidStorage.Save(_issuedUuids.GetOrAdd(version, GenerateMachineUuid));
        }

        private string GenerateMachineUuid(MeshnetMachineUuidVersion version)
        {
            var useNewIdentifier = version == MeshnetMachineUuidVersion.V2;
            var storageIdentifier = _uuidStorage.GetMachineUuid();
            // A stored value is reused only for V2 and only when it starts with "v2_"; for
            // example, a stored "v2_abc" is returned for V2, while any request that is not V2
            // skips this branch.
            if (IsDeviceIDValid(storageIdentifier) && IsDeviceIDVersionCorrect(storageIdentifier, useNewIdentifier))
            {
                return storageIdentifier;
            }

            // Filled through the ref parameter of TryGetMachineGuid below.
            string machineGuid = default!;

            // Both the feature flag and a V2 request are needed. A hardware failure yields an
            // empty string, which fails validation and falls through to the machine GUID.
            if (_featureConfig.CurrentValue.IsNewMachineUuidLogicEnabled && useNewIdentifier)
            {
                string newDeviceUuid = GenerateUuidFromHardware();
                if (IsDeviceIDValid(newDeviceUuid))
                {
                    return $"{NewHardwareIdentifierPrefix}{newDeviceUuid}";
                }
            }

#pragma warning disable CA1416 // Validate platform compatibility
            if (_osInfoRetriever.TryGetMachineGuid(ref machineGuid) && IsDeviceIDValid(machineGuid))
            {
                return machineGuid;
            }
#pragma warning restore CA1416 // Validate platform compatibility

            // Last resort, so the value differs on every call until it is saved.
            return Guid.NewGuid().ToString();
        }

        private static bool ContainsNonPrintableAsciiCharacter(string deviceUuid)
        {
            // Rejects any character with a code above 127.
            return deviceUuid.Any(c => c > 127);
        }

        /// <summary>
        /// Null, empty, whitespace-only or non-ASCII values are invalid; NotNullWhen lets callers
        /// use the value as non-null after a true result.
        /// </summary>
        private static bool IsDeviceIDValid([NotNullWhen(true)] string? deviceID) =>
            deviceID != null && !string.IsNullOrWhiteSpace(deviceID)
            && !ContainsNonPrintableAsciiCharacter(deviceID);

        private static bool IsDeviceIDVersionCorrect(string deviceID, bool useNewIdentifier)
        {
            if (useNewIdentifier)
            {
                return deviceID?.StartsWith(NewHardwareIdentifierPrefix) ?? false;
            }

            // Requests that are not for the new identifier never count a stored value as correct.
            return false;
        }

        private string GenerateUuidFromHardware()
        {
            try
            {
                // Combines motherboard serial, processor ID, system drive serial and machine GUID
                // into one string through the DeviceId library's Windows components.
                return new DeviceIdBuilder()
                    .OnWindows(windows => windows
                        .AddMotherboardSerialNumber()
                        .AddProcessorId()
                        .AddSystemDriveSerialNumber()
                        .AddMachineGuid())
                    .ToString();
            }
            catch (Exception e)
            {
                var exception = new MeshnetException(MeshnetExceptionType.Unknown, e.Message ?? "", e);
                _log.LogErrorReport(exception.StampStackTrace(),
                    "Failed to generate meshnet machine UUID from hardware components.");
            }

            // Reached only after a logged failure; the empty result is rejected by IsDeviceIDValid
            // in the caller.
            return string.Empty;
        }
    }
}
