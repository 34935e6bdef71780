/*
 * Builds the OpenVPN configuration file for a connection request and reports which network adapter
 * that configuration uses. Build resolves the configuration flags and sets AdapterName and
 * AdapterDescription from them. It then assembles a chain of wrappers: a template is applied as
 * XSLT to an XML description of the server, and TempOpenVpnConfig writes the result to disk and
 * returns its path. The template first comes from a downloaded copy kept on disk and in the shared
 * cache. If that chain throws a LorbeRelCoreException, a second chain reads the template shipped
 * beside the entry assembly. The adapter properties and the last chain built are instance state,
 * replaced on each Build.
 */
using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml.Xsl;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Contracts.Enums;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using BrareVan.LorbeRel.Connection.Contracts.Requests;
using BrareVan.LorbeRel.Connection.Services.Flags;
using LorbeRel.Core;
using LorbeRel.Core.Common;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.Contracts.Exceptions;
using static LorbeRel.Core.Common.Consts;

namespace BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN
{
    /// <summary>
    /// AdapterName and AdapterDescription hold the TAP values set at construction until Build
    /// replaces them from the resolved flags.
    /// </summary>
    internal class OpenVpnConfig : IVpnConfig
    {
        /// <summary>
        /// Holds the writer from the most recent attempt; when the fallback runs, it replaces the
        /// writer from the failed remote attempt.
        /// </summary>
        private TempOpenVpnConfig? _tempOpenVpnConfig;
        private readonly IFileDownloader _fileDownloader;
        /// <summary>
        /// Shared cache. The remote chain keys it with the constants from TemplateCacheKeyProvider,
        /// and the fallback chain keys it with the full name of a template type, so the two chains
        /// use different entries.
        /// </summary>
        private readonly Cache _cache;
        private readonly Liberation.Configuration.ISandboxAssembliesCacheProvider _assembliesCacheProvider;
        private readonly ILorbeRelServiceFeatureConfig _featureConfig;
        private readonly ILogger<OpenVpnConfig> _logger;
        private readonly IOpenVpnConfigFlagProvider _openVpnConfigFlagProvider;

        public OpenVpnConfig(
            IFileDownloader fileDownloader,
            Cache cache,
            Liberation.Configuration.ISandboxAssembliesCacheProvider assembliesCacheProvider,
            ILorbeRelServiceFeatureConfig featureConfig,
            ILogger<OpenVpnConfig> logger,
            IOpenVpnConfigFlagProvider openVpnConfigFlagProvider)
        {
            _fileDownloader = fileDownloader;
            _cache = cache;
            _assembliesCacheProvider = assembliesCacheProvider;
            _featureConfig = featureConfig;
            _logger = logger;
            _openVpnConfigFlagProvider = openVpnConfigFlagProvider;
            // Starts with the same values SetAdapterInfo picks when the flags lack
            // DataChannelOffloadCompatible.
            AdapterDescription = TapAdapterDescription;
            AdapterName = string.Empty;
        }

        public string AdapterDescription { get; private set; }

        public string AdapterName { get; private set; }

        public VpnTechnology VpnTechnology => VpnTechnology.OpenVpn;

        public async Task<string> Build(ConnectionRequest connection)
        {
            var serverIp = connection.ServerIp;
            var protocol = ContractMapper.Map(connection.VpnProtocol);

            // The flags depend on both the request and the mapped protocol. They drive the adapter
            // choice, the template variant and the local settings written into the XML.
            var flags = await _openVpnConfigFlagProvider.Resolve(connection, protocol);
            _logger.LogInformation("OpenVPN Config Flags: {flags}", flags);

            // The adapter properties are set before any file is built, so they match the flags
            // even if both template chains then throw.
            await SetAdapterInfo(flags);

            var hostName = connection.ServerDomain;
            // The downloaded, disk-cached template is tried first. Any LorbeRelCoreException from
            // that path falls back to the template bundled with the application. Such errors
            // include a failed download, an unreadable template file or a failed transform.
            // Exceptions of other types propagate.
            try
            {
                return await CreateRemoteOpenVpnConfig(serverIp, hostName, protocol, flags);
            }
            catch (LorbeRelCoreException ex)
            {
                _logger.LogWarning(ex, "Failed to create remote OpenVPN config: ");
                return await CreateOpenVpnConfig(serverIp, hostName, protocol, flags);
            }
        }

        private async Task SetAdapterInfo(OpenVpnConfigFlags flags)
        {
            // With DCO compatibility the DCO adapter is used; the same flag makes OpenVpnXmlConfig
            // emit a dev-node setting naming that adapter instead of disable-dco.
            if (flags.HasFlag(OpenVpnConfigFlags.DataChannelOffloadCompatible))
            {
                AdapterName = DcoAdapterName;
                AdapterDescription = DcoAdapterDescription;
            }
            else
            {
                // Reset explicitly, so that a Build without DCO on a reused instance does not keep
                // the name left by an earlier DCO Build.
                AdapterName = string.Empty;
                AdapterDescription = TapAdapterDescription;
            }
        }

        private async Task<string> CreateRemoteOpenVpnConfig(
            string ipAddress,
            string hostName,
            VpnProtocol protocol,
            OpenVpnConfigFlags flags)
        {
            // Buffer sizes come from the feature config; a value of zero or below makes
            // OpenVpnXmlConfig leave out the matching rcvbuf or sndbuf setting.
            var bufferSize = await _featureConfig.OpenVpnRxBufferSize();
            var bufferSizeWrite = await _featureConfig.OpenVpnTxBufferSize();

            // Layers from the inside out: a download limited to one minute, a copy saved under the
            // common application data folder and reused while it exists, an in-memory cache under
            // a key chosen by the flags, the XSLT applied to the server XML, and the output file.
            _tempOpenVpnConfig = new TempOpenVpnConfig(
                new OpenVpnTemplatedConfig(
                    new OpenVpnXmlConfig(ipAddress, protocol, flags, hostName, bufferSize, bufferSizeWrite),
                    new Templates.FileBackedCachedOpenVpnConfigTemplate(
                        _cache,
                        Templates.Common.TemplateCacheKeyProvider.Value(flags),
                        new Templates.FileBackedOpenVpnConfigTemplate(
                            flags,
                            new Templates.RemoteOpenVpnConfigTemplate(
                                _fileDownloader,
                                flags)))));

            return await _tempOpenVpnConfig.Create();
        }

        private async Task<string> CreateOpenVpnConfig(
            string ipAddress,
            string hostName,
            VpnProtocol protocol,
            OpenVpnConfigFlags flags)
        {
            var bufferSize = await _featureConfig.OpenVpnRxBufferSize();
            var bufferSizeWrite = await _featureConfig.OpenVpnTxBufferSize();

            // Same shape as the remote chain, but the template is read from the application's own
            // Resources folder and nothing is saved to the downloaded-template path.
            _tempOpenVpnConfig = new TempOpenVpnConfig(
                new OpenVpnTemplatedConfig(
                    new OpenVpnXmlConfig(ipAddress, protocol, flags, hostName, bufferSize, bufferSizeWrite),
                    new Templates.CachedOpenVpnConfigTemplate(
                        _cache,
                        new Templates.DefaultOpenVpnConfigTemplate(
                            new Templates.Common.TemplateFallbackPathProvider(_assembliesCacheProvider),
                            flags))));

            return await _tempOpenVpnConfig.Create();
        }
    }
}
