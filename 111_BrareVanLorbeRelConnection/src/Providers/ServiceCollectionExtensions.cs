/*
 * Registers the provider transition pipe, the ordered list of connection providers for a flow, and
 * the provider implementations themselves. The list is built per scope. For each provider
 * configuration in the flow configuration, it looks up a provider keyed by that configuration's
 * runtime type, inside the configuration's own scope.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Contracts.Flow;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Extensions;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Extensions;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Extensions;
using BrareVan.LorbeRel.Connection.StubProvider;
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Connection.Providers;

internal static class ServiceCollectionExtensions
{
    internal static IServiceCollection RegisterConnectionProviders(this IServiceCollection serviceCollection, IConfigurationManager configuration)
    {
        return serviceCollection.AddScoped<IProviderTransitionPipe, ProviderTransitionPipe>()
            .AddScoped(ConnectionProviderSequenceFactory)
            .AddStubProvider()
            .AddOpenVpn(configuration)
            .AddValsaLia(configuration)
            .AddCalroRio(configuration);
    }

    private static IEnumerable<IConnectionProvider> ConnectionProviderSequenceFactory(IServiceProvider services)
    {
        var flowConfiguration = services.GetRequiredService<IConnectionConfigurationFactory>().FlowConfiguration;
        var providerList = new List<IConnectionProvider>();
        foreach (var scopedConfiguration in flowConfiguration.ProviderConfigurations)
        {
            var scopedServices = scopedConfiguration.Scope.ServiceProvider;
            var providerConfiguration = scopedConfiguration.Configuration;
            // The key is the configuration's concrete type from GetType, so a provider registered
            // under a base type of that configuration is not found.
            var connectionProvider = scopedServices.GetKeyedService<IConnectionProvider>(providerConfiguration.GetType());
            if (connectionProvider is not null)
            {
                providerList.Add(connectionProvider);
            }
            else
            {
                // A configuration without a matching provider is logged, when a logger is
                // available, and then skipped. For example, configurations A, B and C with no
                // provider for B give A's provider and C's provider, in that order.
                services.GetService<ILogger<IConnectionProvider>>()?
                    .LogWarning("Unable to find provider for configuration {@type}", providerConfiguration);
            }
        }

        return providerList.ToArray();
    }
}
