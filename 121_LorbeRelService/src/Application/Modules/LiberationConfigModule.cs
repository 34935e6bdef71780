/*
 * Registers the telio connection stack as container-wide singletons: meshnet and telio connectors,
 * DNS cleaning, error handlers, analytics, routes, firewall, server IP and roaming handling,
 * config storage and the dispatcher factory. The source of adapter state depends on the platform.
 */
using Autofac;
using BrareVan.LorbeRel.Connection.Telio.Handlers;
using BrareVan.LorbeRel.Connection.Telio.Management;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.Connection.Telio.Meshnet;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using BrareVan.LorbeRel.Connection.Telio.Providers;
using BrareVan.LorbeRel.Connection.Telio.Routes;
using BrareVan.LorbeRel.LegacyConnection.Common.Handlers;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using LorbeRel.Infrastructure.Dns;
using BrareVan.Liberation.Network.Firewall;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Service.Application.Modules;

/// <summary>
/// AutoFac configuration for Liberation config.
/// </summary>
internal class LiberationConfigModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        // TelioBase can also be resolved as itself, and TelioConfigProvider only as itself.
        // ILibTelioConfigStorage is written fully qualified, so it binds to the type in the legacy
        // contracts namespace.
        builder.Singletons()
            .Add<TelioBase, ITelioBase>(registerAsSelf: true)
            .Add<MeshnetManager, IMeshnetManager>()
            .Add<MeshnetConnector, IMeshnetConnector>()
            .Add<TelioConnector, ITelioConnector>()
            .Add<ValsaLiaDnsCleaner, IValsaLiaDnsCleaner>()
            .Add<VpnManagerErrorHandler, IVpnManagerErrorHandler>()
            .Add<MeshnetErrorHandler, IMeshnetErrorHandler>()
            .Add<TelioAnalytics, ITelioAnalytics>()
            .Add<TelioRouteManager, ITelioRouteManager>()
            .Add<ValsaliaAdapterStateProvider, IValsaliaAdapterStateProvider>()
            .Add<HandleNetworkManagementErrors, IHandleNetworkManagementErrors>()
            .Add<FirewallManagement, IFirewallManagement>()
            .Add<ServerRoamingPrevention, IServerRoamingPrevention>()
            .Add<ServerIpProvider, IServerIpProvider>()
            .Add<TelioConfigProvider>()
            .Add<LibTelioConfigStorage, BrareVan.LorbeRel.LegacyConnection.Contracts.FeatureConfig.ILibTelioConfigStorage>()
            .Add<AsyncDispatcherFactory, IAsyncDispatcherFactory>();
        // Off Windows the telio stand-in creates no system adapter: its adapter's state comes from the stand-in.
        if (!OperatingSystem.IsWindows())
        {
            // Autofac hands out the last registration for a service. This line must therefore stay
            // after the chain above to replace ValsaliaAdapterStateProvider as
            // IValsaliaAdapterStateProvider. On Windows the earlier registration stays in effect.
            builder.RegisterType<StandInValsaliaAdapterStateProvider>().As<IValsaliaAdapterStateProvider>().SingleInstance();
        }
    }
}
