/*
 * Lets callers adjust the shared configuration builder through delegates, then builds the flow by
 * publishing the finished configuration on the singleton factory and resolving the flow from the
 * container.
 */
using BrareVan.LorbeRel.Connection.Contracts.Flow;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Connection.Flow;

internal class ConnectionFlowBuilder(
    IFlowConfigurationBuilder configurationBuilder,
    IServiceProvider serviceProvider,
    IConnectionConfigurationFactory factory) : IConnectionFlowBuilder
{
    private readonly IFlowConfigurationBuilder _configurationBuilder = configurationBuilder;
    private readonly IServiceProvider _serviceProvider = serviceProvider;
    private readonly IConnectionConfigurationFactory _factory = factory;

    /// <inheritdoc />
    public IConnectionFlowBuilder ConfigureFlow(Action<IFlowConfigurationBuilder> configureDelegate)
    {
        configureDelegate(_configurationBuilder);
        return this;
    }

    /// <inheritdoc />
    public IConnectionFlow Build()
    {
        // The configuration must be published first because the flow's configuration dependency is
        // read from the factory when the flow is resolved. In the reverse order, reading it throws
        // if none was set yet.
        _factory.FlowConfiguration = _configurationBuilder.Build();
        return _serviceProvider.GetRequiredService<IConnectionFlow>();
    }
}
