/*
 * Fluent builder: each With method returns the builder so calls can be chained, and Build produces
 * the flow configuration.
 */
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;

namespace BrareVan.LorbeRel.Connection.Contracts.Flow;

public interface IFlowConfigurationBuilder
{
    IFlowConfigurationBuilder WithId(Guid id);

    IFlowConfigurationBuilder WithName(string name);

    IFlowConfigurationBuilder WithProvider(IConnectionProviderConfigurationBuilder configurationBuilder);

    /// <summary>
    /// State handlers come from a callback that receives a configurator for FlowState on an
    /// IConnectionFlow.
    /// </summary>
    IFlowConfigurationBuilder WithStateConfiguration(
        Action<IStateHandlerConfigurator<FlowState, IConnectionFlow>> configurationBuilder);

    IConnectionFlowConfiguration Build();
}
