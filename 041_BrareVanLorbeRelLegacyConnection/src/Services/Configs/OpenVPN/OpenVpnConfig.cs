/*
 * Turns a connection request into an OpenVPN configuration file on disk and reports which network
 * adapter that configuration expects. Build resolves flags from the request and updates
 * AdapterName and AdapterDescription. It then renders an XML description of the server through an
 * XSLT template, writes the result with TempOpenVpnConfig and returns the file's path. The
 * template comes first from a cached chain that reads a per-flag file under common application
 * data, downloading the file when it is absent. If that chain throws LorbeRelCoreException, a
 * second chain reads a template under the entry assembly's directory. The adapter properties hold
 * the values from the most recent Build.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.LegacyConnection.Common.Utilities;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates;
using BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates.Common;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces.Instrumentation;
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.Contracts.Models.Settings;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN;

internal class OpenVpnConfig : IVpnConfig
{
    /// <summary>
    /// Reassigned on every Build call and read only within that call; it holds the writer for the
    /// most recent configuration.
    /// </summary>
    private TempOpenVpnConfig? _tempOpenVpnConfig;
    private readonly IFileDownloader _fileDownloader;
    private readonly Cache _cache;
    private readonly ISandboxAssembliesCacheProvider _assembliesCacheProvider;
    private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _featureConfig;
    private readonly ILogger<OpenVpnConfig> _logger;
    private readonly IOpenVpnConfigFlagProvider _openVpnConfigFlagProvider;
    public OpenVpnConfig(
        IFileDownloader fileDownloader,
        Cache cache,
        ISandboxAssembliesCacheProvider assembliesCacheProvider,
        IOptionsMonitor<LorbeRelServiceFeatureConfig> featureConfig,
        ILogger<OpenVpnConfig> logger,
        IOpenVpnConfigFlagProvider openVpnConfigFlagProvider)
    {
        _fileDownloader = fileDownloader;
        _cache = cache;
        _assembliesCacheProvider = assembliesCacheProvider;
        _featureConfig = featureConfig;
        _logger = logger;
        _openVpnConfigFlagProvider = openVpnConfigFlagProvider;
        // These starting values match the non-DCO branch of SetAdapterInfo, so the properties are
        // consistent before the first Build.
        AdapterDescription = global::LorbeRel.Core.Common.Consts.TapAdapterDescription;
        AdapterName = string.Empty;
    }

    public string AdapterDescription { get; private set; }
    public string AdapterName { get; private set; }

    public VpnTechnology VpnTechnology => VpnTechnology.OpenVpn;

    /// <summary>
    /// Tries the downloaded template chain first; only a LorbeRelCoreException falls back to the
    /// bundled template, so other exception types still propagate to the caller.
    /// </summary>
    public async Task<string> Build(ConnectionRequest connection)
    {
        var serverIp = connection.ServerIp;
        var protocol = ContractMapper.Map(connection.VpnProtocol);
        // The flags decide the adapter, the template variant, the cache key and the XML settings,
        // so they are resolved once and passed to every later step.
        var flags = await _openVpnConfigFlagProvider.Resolve(connection, protocol);

        _logger.LogInformation("OpenVPN Config Flags: {flags}", flags);
        // This runs before either config chain, so the adapter properties change even when both
        // chains fail.
        await SetAdapterInfo(flags);

        var hostName = connection.ServerDomain;
        try
        {
            // The returned string is the path of the written file, not its content. An invalid
            // host name throws LorbeRelCoreException from the OpenVpnXmlConfig constructor here
            // and again in the fallback, so it reaches the caller. A failed file write raises
            // LorbeRelServiceException, which is not caught here.
            return await CreateRemoteOpenVpnConfig(serverIp, hostName, protocol, flags);
        }
        catch (global::LorbeRel.Core.Errors.LorbeRelCoreException ex)
        {
            _logger.LogWarning(ex, "Failed to create remote OpenVPN config: ");
            return await CreateOpenVpnConfig(serverIp, hostName, protocol, flags);
        }
    }

    /// <summary>
    /// Synchronous work returned as a completed Task. DCO-compatible flags select the DCO adapter
    /// name and description; any other flags reset the name to empty and the description to TAP.
    /// </summary>
    private Task SetAdapterInfo(OpenVpnConfigFlags flags)
    {
        if (flags.HasFlag(OpenVpnConfigFlags.DataChannelOffloadCompatible))
        {
            AdapterName = global::LorbeRel.Core.Common.Consts.DcoAdapterName;
            AdapterDescription = global::LorbeRel.Core.Common.Consts.DcoAdapterDescription;
            return Task.CompletedTask;
        }

        AdapterName = string.Empty;
        AdapterDescription = global::LorbeRel.Core.Common.Consts.TapAdapterDescription;
        return Task.CompletedTask;
    }

    private async Task<string> CreateRemoteOpenVpnConfig(
        string ipAddress,
        string hostName,
        global::LorbeRel.Core.Models.Vpn.VpnProtocol protocol,
        OpenVpnConfigFlags flags)
    {
        // The decorator chain is read from the outside in. The cached wrapper calls Cache.Fetch
        // with the key from TemplateCacheKeyProvider and the file-backed Read as the loader.
        // RemoteOpenVpnConfigTemplate is reached only when the per-flag file is missing. Buffer
        // sizes come from the current options value on each call.
        _tempOpenVpnConfig = new TempOpenVpnConfig(new OpenVpnTemplatedConfig(
            new OpenVpnXmlConfig(
                ipAddress,
                protocol,
                flags,
                hostName,
                _featureConfig.CurrentValue.OpenVpnRxBufferSize,
                _featureConfig.CurrentValue.OpenVpnTxBufferSize),
            new FileBackedCachedOpenVpnConfigTemplate(_cache, TemplateCacheKeyProvider.Value(flags),
                new FileBackedOpenVpnConfigTemplate(flags, new RemoteOpenVpnConfigTemplate(_fileDownloader, flags)))));
        return await _tempOpenVpnConfig.Create();
    }

    private async Task<string> CreateOpenVpnConfig(
        string ipAddress,
        string hostName,
        global::LorbeRel.Core.Models.Vpn.VpnProtocol protocol,
        OpenVpnConfigFlags flags)
    {
        // This fallback chain uses no network. DefaultOpenVpnConfigTemplate reads the file chosen
        // by TemplateFallbackPathProvider, behind a cache keyed by that template's type name.
        _tempOpenVpnConfig = new TempOpenVpnConfig(new OpenVpnTemplatedConfig(
            new OpenVpnXmlConfig(
                ipAddress,
                protocol,
                flags,
                hostName,
                _featureConfig.CurrentValue.OpenVpnRxBufferSize,
                _featureConfig.CurrentValue.OpenVpnTxBufferSize),
            new CachedOpenVpnConfigTemplate(_cache,
                new DefaultOpenVpnConfigTemplate(new TemplateFallbackPathProvider(_assembliesCacheProvider), flags))));
        return await _tempOpenVpnConfig.Create();
    }
}
