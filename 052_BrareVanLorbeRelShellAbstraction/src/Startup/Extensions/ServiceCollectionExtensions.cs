/*
 * Registers a transient startup view handler under an id key.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace BrareVan.LorbeRel.Shell.Abstractions.Startup.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddStartupViewHandler<T>(this IServiceCollection services, string id) where T : class, IStartupViewHandler
    {
        // TryAdd keeps an earlier handler with the same key, and later ones are ignored.
        services.TryAddKeyedTransient<IStartupViewHandler, T>(id);
        return services;
    }
}
