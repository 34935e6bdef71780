using System;
using BrareVan.LorbeRel.Connection.Contracts.Flow;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Configuration;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Extensions;

public static class FlowConfigurationBuilderExtensions
{
    public static IFlowConfigurationBuilder WithValsaLia(this IFlowConfigurationBuilder flowConfigurationBuilder, Action<IValsaLiaProviderConfigurationBuilder> configDelegate)
    {
        var configurationBuilder = new ValsaLiaProviderConfigurationBuilder
        {
            Id = Guid.NewGuid(),
            Name = "ValsaLia"
        };

        configDelegate(configurationBuilder);

        return flowConfigurationBuilder.WithProvider(configurationBuilder);
    }
}
