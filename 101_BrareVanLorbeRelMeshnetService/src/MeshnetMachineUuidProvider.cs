/*
 * Produces machine identifier strings per version. It tries these in order: a valid stored one,
 * which is reused only for V2 when it carries the "v2_" prefix; then, for V2 with the feature flag
 * on, a prefixed hardware-derived ID; then the OS machine GUID; and finally a random GUID.
 * GetMachineUuid regenerates on every call and records the result per version in _issuedUuids.
 * SaveMachineUuid persists that recorded value, so the value saved is the one last handed out even
 * when generation would give a new random GUID.
 */
using System.Diagnostics.CodeAnalysis;
using System.Collections.Concurrent;
using DeviceId;
using DeviceId.Windows;
using BrareVan.ErrorDrain.Types;
using BrareVan.Liberation.OS;
using BrareVan.LorbeRel.Meshnet.Contracts.Errors;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Meshnet.Service.Storage.Interfaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Service.Contracts.Models.Settings;

namespace BrareVan.LorbeRel.Meshnet.Service;

public class MeshnetMachineUuidProvider : IMeshnetMachineUuidProvider
{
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
        ILogger<MeshnetMachineUuidProvider> log)
    {
        _featureConfig = featureConfig;
        _log = log;
        _uuidStorage = uuidStorage;
        _osInfoRetriever = osInfoRetriever;
        _issuedUuids = new ConcurrentDictionary<MeshnetMachineUuidVersion, string>();
    }

    public Task<string> GetSavedUniqueMachineIdentifier()
    {
        // Returns the stored value without validation.
        return Task.FromResult(_uuidStorage.GetMachineUuid());
    }

    public Task<string> GetMachineUuid(MeshnetMachineUuidVersion version)
    {
        var machineUuid = GenerateMachineUuid(version);
        // Overwrites any earlier value, so a later save stores the latest issued identifier.
        _issuedUuids[version] = machineUuid;
        return Task.FromResult(machineUuid);
    }

    public void DeleteUuid()
    {
        // Clears storage only; _issuedUuids keeps its entries, so a later save writes back the
        // value already issued.
        _uuidStorage.DeleteUuid();
    }

    public void SaveMachineUuid(MeshnetMachineUuidVersion version)
    {
        // If nothing was issued for this version, GetOrAdd generates a value now and records it.
        _uuidStorage.Save(_issuedUuids.GetOrAdd(version, GenerateMachineUuid));
    }

    private string GenerateMachineUuid(MeshnetMachineUuidVersion version)
    {
        var useNewIdentifier = version == MeshnetMachineUuidVersion.V2;

        var existingMachineUuid = _uuidStorage.GetMachineUuid();

        // IsDeviceIDVersionCorrect is false for every version but V2, so other versions never
        // reuse the stored value.
        if (IsDeviceIDValid(existingMachineUuid) && IsDeviceIDVersionCorrect(existingMachineUuid, useNewIdentifier))
        {
            return existingMachineUuid;
        }

        // With the flag off, V2 falls through and gets an unprefixed OS or random identifier.
        if (_featureConfig.CurrentValue.IsNewMachineUuidLogicEnabled && useNewIdentifier)
        {
            var hardwareBasedDeviceIdentifier = GenerateUuidFromHardware();
            if (IsDeviceIDValid(hardwareBasedDeviceIdentifier))
            {
                return $"{NewHardwareIdentifierPrefix}{hardwareBasedDeviceIdentifier}";
            }
        }

        string? uuid = null;
        if (_osInfoRetriever.TryGetMachineGuid(out uuid) && IsDeviceIDValid(uuid))
        {
            return uuid;
        }
        
        return Guid.NewGuid().ToString();
    }

    private static bool ContainsNonPrintableAsciiCharacter(string deviceUuid)
    {
        // Only characters above code 127 are flagged; control characters below 32 pass.
        return deviceUuid.Any(c => c > 127);
    }

    private static bool IsDeviceIDValid([NotNullWhen(true)]string? deviceID)
    {
        return deviceID != null && !string.IsNullOrWhiteSpace(deviceID) && !ContainsNonPrintableAsciiCharacter(deviceID);
    }
    
    private static bool IsDeviceIDVersionCorrect(string? deviceID, bool useNewIdentifier)
    {
        if (useNewIdentifier)
        {
            return deviceID?.StartsWith(NewHardwareIdentifierPrefix) == true;
        }
        return false;
    }

    /// <summary>
    /// Combines the machine GUID, motherboard serial and system drive serial into one string. Any
    /// exception is logged and yields an empty string, which IsDeviceIDValid rejects, so the caller
    /// falls through to the OS GUID.
    /// </summary>
    private string GenerateUuidFromHardware()
    {
        try
        {
            return new DeviceIdBuilder()
                .OnWindows(windows => windows
                    .AddMachineGuid()
                    .AddMotherboardSerialNumber()
                    .AddSystemDriveSerialNumber())
                .ToString();
        }
        catch (Exception e)
        {
            var meshException = new MeshnetException(
                MeshnetExceptionType.UuidGenerationError,
                e.Message ?? "",
                e);

            _log.LogErrorReport(meshException.StampStackTrace(), "Failed to generate Meshnet machine UUID from hardware components");
        }

        return string.Empty;
    }
}
