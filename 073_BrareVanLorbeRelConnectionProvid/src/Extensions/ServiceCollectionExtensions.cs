/*
 * Registers the OpenVPN provider's services as scoped dependencies. These are the process harness,
 * the layered management stream, error parsing, config and input-argument validation, credentials,
 * the VPN host, the provider with its configuration type, and a keyed basic-auth credentials
 * provider.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Connection.Contracts;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Configuration;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Implementation;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Implementation.ManagementStream;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Adds OpenVPN connection provider core.
    /// </summary>
    /// <param name="serviceCollection">Scrutor Service Collection.</param>
    /// <param name="configuration">Configuration manager.</param>
    /// <returns>Scrutor Service Collection.</returns>
    public static IServiceCollection AddOpenVpn(this IServiceCollection serviceCollection, IConfigurationManager configuration)
    {
        // OpenVPN process-related stuff
        serviceCollection.AddScoped<IOpenVpnProcessHarness, OpenVpnProcessHarness>();

        // Management stream
        serviceCollection.AddScoped<IManagementStream, TcpManagementClient>();
        serviceCollection.AddScoped<IManagementStreamErrorsParser, ManagementStreamErrorsParser>();
        serviceCollection.AddScoped<IOpenVpnConfigSecurityValidator, OpenVpnConfigSecurityValidator>();
        serviceCollection.AddScoped<IOpenVpnCredentialsProvider, OpenVpnCredentialsProvider>();
        serviceCollection.AddScoped<IOpenVpnInputArgsValidator, OpenVpnInputArgsValidator>();
        serviceCollection.AddScoped<IVpnHost, OpenVpnHost>();
        // Scrutor's Decorate wraps the registration present at that moment, so these lines must
        // follow the IManagementStream registration. Once both have run, a resolve yields
        // ResilientTcpManagementClient wrapping LoggingTcpManagementClient wrapping
        // TcpManagementClient, so each retry attempt is also logged and timed.
        serviceCollection.Decorate<IManagementStream, LoggingTcpManagementClient>();
        serviceCollection.Decorate<IManagementStream, ResilientTcpManagementClient>();

        serviceCollection.AddProvider<OpenVpnConnectionProvider, OpenVpnProviderConfiguration>();
        // The key is the provider's Type object, so this credentials provider is resolved only by
        // keyed lookups that use typeof(OpenVpnConnectionProvider).
        serviceCollection.AddKeyedScoped<ICredentialsProvider<BasicAuthCredentials>, BasicAuthCredentialsProvider>(typeof(OpenVpnConnectionProvider));

        return serviceCollection;
    }
}
