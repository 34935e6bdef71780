/*
 * Registers the CalroRio services in a dependency injection container and returns the same
 * collection, so calls can be chained.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Configuration;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Implementation;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Interfaces;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddCalroRio(this IServiceCollection serviceCollection, IConfigurationManager configuration)
    {
        // Transient, so each resolution gets its own installer instance.
        serviceCollection.AddTransient<IWinTunInstaller, WinTunInstaller>();
        // Scoped, so one credentials provider instance is shared within each scope.
        serviceCollection.AddScoped<ICalroRioCredentialsProvider, CalroRioCredentialsProvider>();
        // Pairs the connection provider with its configuration type in a single registration.
        serviceCollection.AddProvider<CalroRioConnectionProvider, CalroRioProviderConfiguration>();
        return serviceCollection;
    }
}
