using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces.Instrumentation;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN;

internal class OpenVpnConfigFlagProvider : IOpenVpnConfigFlagProvider
{
    private readonly IEnvironmentFacade _environmentFacade;

    public OpenVpnConfigFlagProvider(IEnvironmentFacade environmentFacade)
    {
        _environmentFacade = environmentFacade;
    }

    public async Task<OpenVpnConfigFlags> Resolve(ConnectionRequest connection, VpnProtocol protocol)
    {
        var flags = OpenVpnConfigFlags.Default;

        if (protocol is VpnProtocol.OpenVpnTcpObfuscated or VpnProtocol.OpenVpnUdpObfuscated)
        {
            flags |= OpenVpnConfigFlags.Obfuscated;
        }

        // The condition binds as (Udp or Tcp) && build check, so these two flags never appear
        // together. For example, OpenVpnTcp on a build below the minimum yields Default alone.
        if (protocol is VpnProtocol.OpenVpnUdp or VpnProtocol.OpenVpnTcp &&
            _environmentFacade.WindowsBuildNumber >= global::LorbeRel.Core.Common.Consts.DcoMinSupportedWindowsBuild)
        {
            flags |= OpenVpnConfigFlags.DataChannelOffloadCompatible;
        }

        return flags;
    }
}
