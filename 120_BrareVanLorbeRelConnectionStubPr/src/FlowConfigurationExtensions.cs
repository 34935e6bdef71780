/*
 * Adds a stub provider to a flow. A new StubConfigurationBuilder is created and passed to the
 * caller's delegate to fill in, then registered on the flow builder, which is returned for
 * chaining.
 */
using System;
using BrareVan.LorbeRel.Connection.Contracts.Flow;
using BrareVan.LorbeRel.Connection.Contracts.Providers;

namespace BrareVan.LorbeRel.Connection.StubProvider;

public static class FlowConfigurationExtensions
{
    public static IFlowConfigurationBuilder WithStubProvider(
        this IFlowConfigurationBuilder flowConfigurationBuilder,
        Action<StubConfigurationBuilder> configDelegate)
    {
        var configurationBuilder = new StubConfigurationBuilder();

        configDelegate(configurationBuilder);

        flowConfigurationBuilder.WithProvider(configurationBuilder);

        return flowConfigurationBuilder;
    }
}
