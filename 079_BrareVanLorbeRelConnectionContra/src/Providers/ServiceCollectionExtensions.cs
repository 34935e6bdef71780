using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using BrareVan.LorbeRel.Connection.Contracts.Flow;

namespace BrareVan.LorbeRel.Connection.Contracts.Providers;

/// <summary>
/// Extensions for registering services
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers a provider with its configuration for a dependency injection.
    /// </summary>
    /// <typeparam name="TProvider">Provider implementation</typeparam>
    /// <typeparam name="TConfiguration">Configuration implementation which provider requires</typeparam>
    /// <returns>The same service collection reference.</returns>
    public static IServiceCollection AddProvider<TProvider, TConfiguration>(this IServiceCollection serviceCollection)
        where TProvider : IConnectionProvider
        where TConfiguration : class, IConnectionProviderConfiguration
    {
        // provider configuration is bound to use scoped lifetime, which simplifies how state is managed for both
        // provider and configuration
        serviceCollection.AddScoped(provider => provider.GetRequiredService<IConnectionConfigurationFactory>().ResolveConfigurationForServiceProvider<TConfiguration>());

        // Keyed by the configuration type, so each configuration type resolves to exactly one
        // provider type. Transient lifetime gives a new provider on each resolution, while the
        // configuration is shared within the scope.
        serviceCollection.AddKeyedTransient(typeof(IConnectionProvider), typeof(TConfiguration), typeof(TProvider));

        return serviceCollection;
    }
}
