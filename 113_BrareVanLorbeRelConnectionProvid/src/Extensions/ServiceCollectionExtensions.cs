using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Connection.Contracts;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Configuration;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Interfaces;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers the ValsaLia provider; the tunnel itself (ITelioConnector and its parts) comes
    /// from the host's container, as the legacy flow registers it.
    /// </summary>
    public static IServiceCollection AddValsaLia(this IServiceCollection serviceCollection, IConfigurationManager configuration)
    {
        serviceCollection.AddScoped<IVpnHost, ValsaLiaHost>();
        serviceCollection.AddScoped<IValsaLiaCredentialsProvider, ValsaLiaCredentialsProvider>();
        serviceCollection.AddProvider<ValsaLiaConnectionProvider, ValsaLiaProviderConfiguration>();
        serviceCollection.AddKeyedScoped<ICredentialsProvider<BasicAuthCredentials>, BasicAuthCredentialsProvider>(typeof(ValsaLiaConnectionProvider));
        return serviceCollection;
    }
}
