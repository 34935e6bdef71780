/*
 * Decides which keys and address a ValsaLia profile uses. GetPrivateKey uses the stored device key
 * when the meshnet feature switch is on and meshnet is active, or when the server is in the
 * DedicatedServer category. Otherwise it falls back to the request's credentials, and it returns
 * the key with a type label. GetAdapterAddress uses that label and the meshnet state to choose
 * between the meshnet device IP and a fixed address. GetPublicKey reads the server key from the
 * same credentials.
 */
using BrareVan.Infrastructure.Logging.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Meshnet.Contracts.Settings;
using BrareVan.UI.Localization;
using LorbeRel.Core.Common;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.DeviceKeys.Storage;
using LorbeRel.Service.Contracts.Interfaces.Meshnet;
using System.Linq;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.ValsaLia;

/// <summary>
/// Chooses the private key, public key and adapter address for a ValsaLia profile.
/// </summary>
internal class ValsaLiaConfigProvider
{
    /// <summary>
    /// The same constant is returned by GetPrivateKey and compared in GetAdapterAddress, so that
    /// comparison depends on this exact label.
    /// </summary>
    private const string MeshnetKeyType = "Meshnet";
    private const string VpnKeyType = "VPN";

    private const string DedicatedServerCategory = "DedicatedServer";

    private readonly IDeviceKeyStorage _deviceKeyStorage;
    private readonly IOptionsMonitor<MeshnetFeatureConfig> _meshnetFeatureConfig;
    private readonly VpnCredentialsProvider _vpnCredentialsProvider;
    private readonly IMeshnetManagerService _meshnetManagerService;
    private readonly ILogger<ValsaLiaConfigProvider> _logger;
    public ValsaLiaConfigProvider(
        IDeviceKeyStorage deviceKeyStorage,
        VpnCredentialsProvider credentialsProvider,
        IMeshnetManagerService meshnetManagerService,
        ILogger<ValsaLiaConfigProvider> logger,
        IOptionsMonitor<MeshnetFeatureConfig> meshnetFeatureConfig)
    {
        _deviceKeyStorage = deviceKeyStorage;
        _meshnetFeatureConfig = meshnetFeatureConfig;
        _vpnCredentialsProvider = credentialsProvider;
        _meshnetManagerService = meshnetManagerService;
        _logger = logger;
    }

    public async Task<(string PrivateKey, string KeyType)> GetPrivateKey(
        ConnectionRequest connection,
        MeshnetState meshnetState)
    {
        // Read on every call, so a changed feature switch applies to the next profile.
        var isMeshnetFcEnabled = _meshnetFeatureConfig.CurrentValue.IsEnabled;
        _logger.LogInformation("Getting private key. Meshnet state: {State}. Meshnet enabled FC: {EnabledFc}",
            meshnetState, isMeshnetFcEnabled);

        // A dedicated server uses the stored key even when the switch is off or meshnet is
        // inactive. Example: switch off, state AnonymousActive, no DedicatedServer category gives
        // the credentials key labelled VPN.
        if ((isMeshnetFcEnabled && IsMeshnetActive(meshnetState))
            || connection.ServerCategories.Contains(DedicatedServerCategory))
        {
            var keys = await _deviceKeyStorage.GetKeys();
            // A null result is reported and then falls through to the credentials path, so the
            // caller still gets a key, but labelled VPN, and GetAdapterAddress then returns the
            // fixed address.
            if (keys != null)
            {
                _logger.LogInformation("Providing meshnet private key from storage");
                return (keys.Value.PrivateKey, MeshnetKeyType);
            }

            _logger.LogErrorReport(
                new MeshnetPrivateKeyNullMonitoringException("Meshnet private key object null."), "Meshnet keys empty");
        }

        _logger.LogInformation("Providing private key from VPN credentials");
        // Throws via the credentials provider when ValsaLia credentials or the private_key entry
        // are missing.
        return (_vpnCredentialsProvider.GetVpnCredentials(connection).Metadata["private_key"], VpnKeyType);
    }

    public string GetAdapterAddress(MeshnetState meshnetState, string keyType)
    {
        var meshnetDeviceIp = _meshnetManagerService.MeshnetDeviceIP;
        // The fixed address is used whenever meshnet is inactive or the key is not the device's,
        // even if a device IP is known.
        if (keyType != MeshnetKeyType || !IsMeshnetActive(meshnetState) || string.IsNullOrEmpty(meshnetDeviceIp))
        {
            // Example: key type Meshnet and state WithAccountActive but an empty device IP still
            // give this fixed address.
            return "10.5.0.2";
        }

        return meshnetDeviceIp;
    }

    public string GetPublicKey(ConnectionRequest connection)
    {
        // Validation runs again on each call, so a request without ValsaLia credentials,
        // private_key or public_key throws here as well.
        return _vpnCredentialsProvider.GetVpnCredentials(connection).Metadata["public_key"];
    }

    private static bool IsMeshnetActive(MeshnetState meshnetState)
    {
        // Only the two Active states count; every other MeshnetState is treated as inactive.
        return meshnetState == MeshnetState.AnonymousActive || meshnetState == MeshnetState.WithAccountActive;
    }
}
