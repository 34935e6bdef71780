/*
 * Registers the server proxy and the server provider as transient, so each resolved ServerProvider
 * gets its own new proxy.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Connection.Contracts.Servers;

namespace BrareVan.LorbeRel.Connection.Servers;

internal static class ServiceCollectionExtensions
{
    internal static IServiceCollection RegisterServers(this IServiceCollection serviceCollection)
        => serviceCollection.AddTransient<IServerProviderServiceProxy, ServerProviderServiceProxy>()
            .AddTransient<IServerProvider, ServerProvider>();
}
