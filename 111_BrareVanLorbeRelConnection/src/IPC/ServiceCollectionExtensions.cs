/*
 * Registers the command controller, a stub startup service and one transient handler for each VPN
 * command type in the container.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Connection.IPC.Handlers;

namespace BrareVan.LorbeRel.Connection.IPC;

internal static class ServiceCollectionExtensions
{
    /// <summary>
    /// ConnectionRequestController is registered both as a transient IConnectionRequestController
    /// and as a singleton IAfterStartup; the three handler registrations are what GetHandlers
    /// resolves, one per command type.
    /// </summary>
    internal static IServiceCollection RegisterCommands(this IServiceCollection serviceCollection)
        => serviceCollection.AddTransient<IConnectionRequestController, ConnectionRequestController>()
            .AddSingleton<global::LorbeRel.Core.Contracts.Interfaces.Startup.IAfterStartup, ConnectionRequestController>()
            .AddTransient<global::LorbeRel.Core.Contracts.Interfaces.Startup.IAfterStartup, Stub.StubService>()
            .AddTransient<IVpnEventHandler<Contracts.Communication.ConnectToVpnCommand>, ConnectToVpnHandler>()
            .AddTransient<IVpnEventHandler<Contracts.Communication.DisconnectFromVpnCommand>, DisconnectFromVpnHandler>()
            .AddTransient<IVpnEventHandler<Contracts.Communication.ReconnectToVpnCommand>, ReconnectToVpnHandler>();
}
