/*
 * Describes one flow by id and name, with its scoped provider configurations and handler
 * configurations keyed by FlowState, whose subject is the flow.
 */
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;

namespace BrareVan.LorbeRel.Connection.Contracts.Flow;

public interface IConnectionFlowConfiguration
{
    Guid Id { get; }
    string Name { get; }

    IReadOnlyCollection<ScopedConnectionProviderConfiguration> ProviderConfigurations { get; }

    IReadOnlyDictionary<FlowState, IStateHandlerConfiguration<FlowState, IConnectionFlow>>
        RegisteredStateHandlers { get; }
}
