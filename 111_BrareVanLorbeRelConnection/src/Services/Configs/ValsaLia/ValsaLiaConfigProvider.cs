/*
 * Supplies the key material and interface address for a ValsaLia tunnel. GetPrivateKey returns the
 * stored mesh private key only when the mesh feature flag is on, the mesh state is Connecting or
 * Connected, and keys are stored. In every other case it returns the private_key entry of the
 * request's VPN credentials, and it tags the key with its type either way. GetAdapterAddress then
 * uses that key type and the same state check to pick the mesh device IP or a fixed address, while
 * the public key always comes from the credentials.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using BrareVan.LorbeRel.Connection.Contracts.Requests;
using BrareVan.LorbeRel.Infrastructure.Dns;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.Contracts.Interfaces.Meshnet;
using BrareVan.Infrastructure.Logging.Extensions;
using static LorbeRel.Core.Common.Consts;

namespace BrareVan.LorbeRel.Connection.Services.Configs.ValsaLia;

/// <summary>
/// Chooses the private key, public key and adapter address for a ValsaLia tunnel.
/// </summary>
internal class ValsaLiaConfigProvider
{
    private readonly IMeshnetKeysStorage _meshnetKeysStorage;
    private readonly IMeshnetServiceFeatureConfig _featureConfig;
    private readonly VpnCredentialsProvider _vpnCredentialsProvider;
    private readonly IMeshnetManagerService _meshnetManagerService;
    private readonly ICrashReporting _crashReporting;
    private readonly ILogger _logger;

    /// <summary>
    /// These strings are returned to callers as the key type, and GetAdapterAddress compares
    /// against MeshnetKeyType, so both must stay in step.
    /// </summary>
    private const string MeshnetKeyType = "Meshnet";
    private const string VpnKeyType = "VPN";

    public ValsaLiaConfigProvider(
        IMeshnetKeysStorage meshnetKeysStorage,
        IMeshnetServiceFeatureConfig featureConfig,
        VpnCredentialsProvider credentialsProvider,
        IMeshnetManagerService meshnetManagerService,
        ICrashReporting crashReporting,
        ILoggerFactory loggerFactory)
    {
        _logger = loggerFactory.CreateLogger<ValsaLiaConfigProvider>();
        _meshnetKeysStorage = meshnetKeysStorage;
        _featureConfig = featureConfig;
        _vpnCredentialsProvider = credentialsProvider;
        _meshnetManagerService = meshnetManagerService;
        _crashReporting = crashReporting;
    }
    
    public async Task<(string PrivateKey, string KeyType)> GetPrivateKey(ConnectionRequest connection, MeshnetState meshnetState)
    {
        var isMeshnetEnabled = await _featureConfig.IsMeshnetEnabled();
        _logger.LogInformationForReport("Getting private key. Meshnet state: {meshnetState}. Meshnet enabled FC: {meshnetEnabledFc}",
            meshnetState, isMeshnetEnabled);

        if (isMeshnetEnabled && IsMeshnetActive(meshnetState))
        {
            var meshnetKeys = await _meshnetKeysStorage.GetKeys();

            if (meshnetKeys is not null)
            {
                _logger.LogInformationForReport("Providing meshnet private key from storage");
                return (meshnetKeys.PrivateKey, MeshnetKeyType);
            }

            _logger.LogInformationForReport("Meshnet keys empty");
            // Missing stored keys are reported but not fatal: execution falls through to the
            // private key from the VPN credentials.
            await _crashReporting.SendException(new MeshnetPrivateKeyNullMonitoringException("Meshnet private key object null"),
                true, true);
        }

        _logger.LogInformationForReport("Providing private key from VPN credentials");
        // This throws a LorbeRelCoreException if the request is not ValsaLia or if it has no
        // private_key.
        return (_vpnCredentialsProvider.GetVpnCredentials(connection).Metadata["private_key"], VpnKeyType);
    }

    public string GetAdapterAddress(MeshnetState meshnetState, string keyType)
    {
        var meshnetIp = _meshnetManagerService.MeshnetDeviceIP;
        return keyType == MeshnetKeyType && IsMeshnetActive(meshnetState) && !string.IsNullOrEmpty(meshnetIp) ? meshnetIp : "10.5.0.2";
    }

    public string GetPublicKey(ConnectionRequest connection)
    {
        // GetVpnCredentials throws before this indexer runs if the request is null, is not
        // ValsaLia, or lacks either key entry.
        return _vpnCredentialsProvider.GetVpnCredentials(connection).Metadata["public_key"];
    }

    private static bool IsMeshnetActive(MeshnetState meshnetState)
    {
        // A Connecting state counts as active in the same way as Connected.
        return meshnetState is MeshnetState.Connecting or MeshnetState.Connected;
    }
}
