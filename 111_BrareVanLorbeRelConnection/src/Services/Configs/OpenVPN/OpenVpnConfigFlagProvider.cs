/*
 * Works out the OpenVPN config flags for a connection from the chosen protocol, two shared feature
 * toggles and the host's Windows build number. Resolve starts from Default and ORs in the flags
 * each check allows, so the checks stack rather than replace each other.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Contracts.Requests;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Instrumentation;
using LorbeRel.Core.Models.FeatureConfig.DynamicFeatures;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN;

internal class OpenVpnConfigFlagProvider : IOpenVpnConfigFlagProvider
{
    private readonly ISharedFeatureConfig _sharedFeatureConfig;
    private readonly IEnvironmentFacade _environmentFacade;

    public OpenVpnConfigFlagProvider(
        ISharedFeatureConfig sharedFeatureConfig,
        IEnvironmentFacade environmentFacade)
    {
        _sharedFeatureConfig = sharedFeatureConfig;
        _environmentFacade = environmentFacade;
    }

    public async Task<OpenVpnConfigFlags> Resolve(ConnectionRequest connection, VpnProtocol protocol)
    {
        var flags = OpenVpnConfigFlags.Default;

        if (protocol is VpnProtocol.OpenVpnXor or VpnProtocol.OpenVpnXorUdp)
        {
            flags |= OpenVpnConfigFlags.Obfuscated;
        }

        // Each data channel offload toggle counts only for its own plain transport. The TCP toggle
        // is always awaited, but the UDP toggle is awaited only when the TCP clause is false.
        if ((await _sharedFeatureConfig.OpenVpnDcoTcpEnabled() && protocol == VpnProtocol.OpenVpnTcp)
            || (await _sharedFeatureConfig.OpenVpnDcoUdpEnabled() && protocol == VpnProtocol.OpenVpnUdp))
        {
            // A toggle alone is not enough. For example, OpenVpnUdp with the UDP toggle on but a
            // build below Consts.DcoMinSupportedWindowsBuild still returns Default without the
            // offload flag.
            if (_environmentFacade.WindowsBuildNumber >= Consts.DcoMinSupportedWindowsBuild)
            {
                flags |= OpenVpnConfigFlags.DataChannelOffloadCompatible;
            }
        }

        return flags;
    }
}
