/*
 * Wires meshnet services into an Autofac container. Autofac calls Load when the module is
 * registered with a ContainerBuilder. Load then maps each implementation class to the interface
 * that consumers resolve it through. Most entries go through the Singletons() helper chain, and
 * one tunnel deinitializer goes through Transients() instead. Nothing here runs the services; it
 * only tells the container how to build them.
 */
using Autofac;
using BrareVan.Liberation.OS;
using BrareVan.Liberation.OS.Devices;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using LorbeRel.Service.Meshnet;
using LorbeRel.Service.Meshnet.Firewall;
using LorbeRel.Service.Meshnet.Interfaces;
using LorbeRel.Service.Sens;
using LorbeRel.Service.Settings.Storage.Meshnet;
using LorbeRel.Service.Settings.Storage.Meshnet.Interfaces;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Service.Contracts.Interfaces.Meshnet;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Service.Application.Modules;

internal class MeshnetModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Each Add<TImplementation, TService> pairs a class with the interface consumers ask for.
        // Three entries in this chain pass generateInterfaceProxy: true. Dropping a pair leaves
        // this module with no registration for that interface.
        builder.Singletons()
            .Add<MeshnetMachineUuidStorage, IMeshnetUuidStorage>()
            .Add<MeshnetManagerService, IMeshnetManagerService>()
            .Add<DraviRelRoutingManager, IDraviRelRoutingManager>(generateInterfaceProxy: true)
            .Add<DraviRelRoutingPrerequisiteManager, IDraviRelRoutingPrerequisiteManager>()
            .Add<MeshnetMachineUuidProvider, IMeshnetMachineUuidProvider>()
            .Add<OsInfoRetriever, IOsInfoRetriever>()
            .Add<MeshnetConnectionManager, IMeshnetConnectionManager>()
            .Add<DerpServersRepository, IDerpServersRepository>()
            .Add<WhitelistAdaptersProvider, IWhitelistAdaptersProvider>()
            .Add<VpnAdapterInformationProvider, IVpnAdapterInformationProvider>()
            .Add<RoutingManager, IRoutingManager>(generateInterfaceProxy: true)
            .Add<MeshnetFirewallInspector, IMeshnetFirewallInspector>()
            .Add<SensEvents, ISensEvents>(generateInterfaceProxy: true)
            .Add<WfpFirewall, IFirewall>()
            .Add<MeshnetMachineSecretProvider, IMeshnetMachineSecretProvider>()
            .Add<MeshnetMachineSecretStorage, IMeshnetMachineSecretStorage>();

        // Registered under its own class type only, with no interface argument, so consumers must
        // request MeshnetManagerTunnelDeinitializer directly.
        builder.Transients()
            .Add<MeshnetManagerTunnelDeinitializer>(generateInterfaceProxy: true);
    }
}
