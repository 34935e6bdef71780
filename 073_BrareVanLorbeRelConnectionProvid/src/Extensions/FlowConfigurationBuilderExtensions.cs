using BrareVan.LorbeRel.Connection.Contracts.Flow;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Configuration;
using System;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Extensions;

public static class FlowConfigurationBuilderExtensions
{
    /// <summary>
    /// Adds OpenVPN connection provider to the connection flow.
    /// </summary>
    /// <param name="flowConfigurationBuilder">Flow configuration builder.</param>
    /// <param name="configDelegate">Delegate to configure OpenVPN provider.</param>
    /// <returns>Flow configuration builder.</returns>
    public static IFlowConfigurationBuilder WithOpenVpn(this IFlowConfigurationBuilder flowConfigurationBuilder, Action<IConnectionProviderConfigurationBuilder> configDelegate)
    {
        // Each call gets a fresh Id; the delegate below may still overwrite Id and Name.
        var openVpnConfigurationBuilder = new OpenVpnProviderConfigurationBuilder
        {
            Id = Guid.NewGuid(),
            Name = "OpenVpn Demo"
        };

        // The delegate sees only the general builder interface, so OpenVPN-specific members need a
        // cast.
        configDelegate(openVpnConfigurationBuilder);

        return flowConfigurationBuilder.WithProvider(openVpnConfigurationBuilder);
    }
}
