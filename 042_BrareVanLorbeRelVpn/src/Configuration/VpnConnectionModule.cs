/*
 * Registers the VPN connection controller and the request-routing service as singletons in the
 * Autofac container, with the routing service exposed under each interface it implements.
 */
using Autofac;
using BrareVan.LorbeRel.Vpn.Services;
using LorbeRel.Shared.Extensions.Autofac;

namespace BrareVan.LorbeRel.Vpn.Configuration
{
    public class VpnConnectionModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Singletons()
                .Add<VpnConnectionControllerV2>()
                .Add<VpnConnectionRequestRoutingService>(asImplementedInterfaces: true);
        }
    }
}
