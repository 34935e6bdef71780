/*
 * Adds a CalroRio provider to a flow: it builds a provider configuration with a new random Id and
 * the fixed name "CalroRio Demo", then passes it to the caller's delegate.
 */
using BrareVan.LorbeRel.Connection.Contracts.Flow;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Configuration;
using System;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Extensions;

public static class FlowConfigurationBuilderExtensions
{
    public static IFlowConfigurationBuilder WithCalroRio(this IFlowConfigurationBuilder flowConfigurationBuilder, Action<ICalroRioProviderConfigurationBuilder> configDelegate)
    {
        var configurationBuilder = new CalroRioProviderConfigurationBuilder
        {
            Id = Guid.NewGuid(),
            Name = "CalroRio Demo"
        };

        // The delegate runs before WithProvider, so the configuration is registered with whatever
        // the delegate set on it.
        configDelegate(configurationBuilder);

        return flowConfigurationBuilder.WithProvider(configurationBuilder);
    }
}
