/*
 * Registers the connectivity feature in one call. It binds LorbeRelFeatureConfig under the
 * "LorbeRel" key, registers ConnectionManager, and then registers commands, servers, the
 * connection flow, the state emitter and the connection providers.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.LorbeRel.Connection.Contracts.Settings;
using BrareVan.LorbeRel.Connection.Flow;
using BrareVan.LorbeRel.Connection.IPC;
using BrareVan.LorbeRel.Connection.Providers;
using BrareVan.LorbeRel.Connection.StateEmitter;
using BrareVan.LorbeRel.Connection.Servers;

namespace BrareVan.LorbeRel.Connection;

public static class ConnectivityModule
{
    public static IServiceCollection AddVpnConnectivity(this IServiceCollection serviceCollection, IConfigurationManager configuration)
    {
        // ConnectionManager is registered as a singleton, so every consumer shares its single lock
        // and current flow. Only provider registration receives the configuration manager.
        serviceCollection
            .BindOptions<LorbeRelFeatureConfig>("LorbeRel")
            .AddSingleton<IConnectionManager, ConnectionManager>()
            .RegisterCommands()
            .RegisterServers()
            .RegisterConnectionFlow()
            .RegisterExtensions()
            .RegisterConnectionProviders(configuration);

        return serviceCollection;
    }

    private static IServiceCollection RegisterExtensions(this IServiceCollection serviceCollection)
    {
        return serviceCollection.AddStateEmitter();
    }
}
