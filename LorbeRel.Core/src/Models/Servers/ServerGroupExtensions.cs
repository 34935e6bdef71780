using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Servers;

public static class ServerGroupExtensions
{
    /// <summary>The protocols a group's servers take, the preferred first.</summary>
    public static VpnProtocol[] ServerGroupToProtocols(this ServerGroup group) => group switch
    {
        ServerGroup.Obfuscated or ServerGroup.ObfuscatedDedicatedIp => [VpnProtocol.OpenVpnXorUdp, VpnProtocol.OpenVpnXorTcp],
        ServerGroup.CalroRioObfuscated or ServerGroup.AutoCalroRioObfuscated => [VpnProtocol.CalroRio],
        ServerGroup.Dedicated or ServerGroup.DedicatedIp or ServerGroup.DedicatedIP or ServerGroup.DedicatedServer
            => [VpnProtocol.ValsaLia, VpnProtocol.OpenVpnUdp, VpnProtocol.OpenVpnTcp],
        _ => [VpnProtocol.ValsaLia, VpnProtocol.CalroRio, VpnProtocol.OpenVpnUdp, VpnProtocol.OpenVpnTcp],
    };
}
