/*
 * Registers the VPN state heartbeat services as singletons in dependency injection, and hooks the
 * history provider and producer into the startup sequence as IBeforeStartup and IAfterStartup.
 */
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Interfaces;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Storage;
using Microsoft.Extensions.DependencyInjection;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Configuration;

public static class VpnStateHeartbeatModule
{
    /// <summary>
    /// The startup registrations resolve the concrete singletons through factories, so the startup
    /// runner calls the same producer and history provider instances that other consumers receive,
    /// not separate copies.
    /// </summary>
    public static IServiceCollection AddVpnStateHeartbeat(this IServiceCollection services)
    {
        // The provider is registered both as its interface and as its concrete type, which both
        // resolve to the same instance.
        return services.AddSingleton<ISQLiteConnectionProvider, HeartbeatSQLiteConnectionProvider>()
            .AddSingleton<IVpnStateHeartbeatHistoryProvider>(x => x.GetRequiredService<VpnStateHeartbeatHistoryProvider>())
            .AddSingleton<IVpnStateHeartbeatRepository, VpnStateHeartbeatRepository>()
            .AddSingleton<VpnStateHeartbeatHistoryProvider>()
            .AddSingleton<VpnStateHeartbeatProducer>()
            .AddSingleton<IAfterStartup>(x => x.GetRequiredService<VpnStateHeartbeatProducer>())
            .AddSingleton<IBeforeStartup>(x => x.GetRequiredService<VpnStateHeartbeatHistoryProvider>());
    }
}
