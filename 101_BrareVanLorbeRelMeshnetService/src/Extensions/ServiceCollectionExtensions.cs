/*
 * Registers the meshnet service's components in a dependency injection container in one chained
 * call. Every component except MeshnetManagerTunnelDeinitializer is a singleton, so one shared
 * instance serves the whole container. The deinitializer is transient, so each resolution creates
 * a new object. Several types go through AddAsSelfAndImplementedInterfaces with an explicit
 * lifetime rather than the plain interface-to-type mapping.
 */
using Microsoft.Extensions.DependencyInjection;
using LorbeRel.Shared;
namespace BrareVan.LorbeRel.Meshnet.Service.Extensions
{
    using BrareVan.LorbeRel.Meshnet.Service.Firewall;
    using BrareVan.LorbeRel.Meshnet.Service.Interfaces;
    using BrareVan.LorbeRel.Meshnet.Service.Sens;
    using BrareVan.LorbeRel.Meshnet.Service.Storage;
    using BrareVan.LorbeRel.Meshnet.Service.Storage.Interfaces;

    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddMeshnetService(this IServiceCollection services)
        {
            return services
                .AddAsSelfAndImplementedInterfaces<MeshnetManagerTunnel>(ServiceLifetime.Singleton)
                .AddSingleton<IMeshnetUuidStorage, MeshnetMachineUuidStorage>()
                .AddSingleton<global::LorbeRel.Service.Contracts.Interfaces.Meshnet.IMeshnetManagerService, MeshnetManagerService>()
                .AddAsSelfAndImplementedInterfaces<DraviRelRoutingManager>(ServiceLifetime.Singleton)
                .AddSingleton<IDraviRelRoutingPrerequisiteManager, DraviRelRoutingPrerequisiteManager>()
                .AddSingleton<IMeshnetMachineUuidProvider, MeshnetMachineUuidProvider>()
                .AddSingleton<IMeshnetConnectionManager, MeshnetConnectionManager>()
                .AddSingleton<IDerpServersRepository, DerpServersRepository>()
                .AddSingleton<IWhitelistAdaptersProvider, WhitelistAdaptersProvider>()
                .AddAsSelfAndImplementedInterfaces<RoutingManager>(ServiceLifetime.Singleton)
                .AddSingleton<IMeshnetFirewallInspector, MeshnetFirewallInspector>()
                .AddAsSelfAndImplementedInterfaces<SensEvents>(ServiceLifetime.Singleton)
                .AddSingleton<IFirewall, WfpFirewall>()
                .AddSingleton<IMeshnetMachineSecretProvider, MeshnetMachineSecretProvider>()
                .AddSingleton<IMeshnetMachineSecretStorage, MeshnetMachineSecretStorage>()
                .AddAsSelfAndImplementedInterfaces<MeshnetStateNotifier>(ServiceLifetime.Singleton)
                .AddAsSelfAndImplementedInterfaces<MeshnetManagerTunnelDeinitializer>(ServiceLifetime.Transient);
        }
    }
}
