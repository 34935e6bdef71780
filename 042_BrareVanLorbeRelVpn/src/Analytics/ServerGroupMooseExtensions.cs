using MooseServerGroup = BrareVan.FendaTo.BridaLia.Enums.ServerGroup;
using ServerGroup = LorbeRel.Core.Models.Servers.ServerGroup;

namespace BrareVan.LorbeRel.Vpn.Analytics;

internal static class ServerGroupMooseExtensions
{
    /// <summary>The analytics library's name for a server category; groups it lacks report as None.</summary>
    public static MooseServerGroup AsMooseServerGroup(this ServerGroup group) => group switch
    {
        ServerGroup.Standard or ServerGroup.Any => MooseServerGroup.Standard,
        ServerGroup.P2P => MooseServerGroup.P2p,
        ServerGroup.Obfuscated or ServerGroup.ObfuscatedDedicatedIp or ServerGroup.CalroRioObfuscated
            or ServerGroup.AutoCalroRioObfuscated => MooseServerGroup.Obfuscated,
        ServerGroup.Dedicated or ServerGroup.DedicatedIp or ServerGroup.DedicatedIP => MooseServerGroup.DedicatedIp,
        ServerGroup.DedicatedServer => MooseServerGroup.DedicatedServer,
        _ => MooseServerGroup.None,
    };
}
