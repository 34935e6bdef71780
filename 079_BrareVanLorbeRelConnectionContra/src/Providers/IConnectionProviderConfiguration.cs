/*
 * A provider configuration carries an id and a name; the generic form adds handler configurations
 * keyed by a ProviderState-derived state, with an IConnectionProvider subject.
 */
using System.Net;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;

namespace BrareVan.LorbeRel.Connection.Contracts.Providers;

public interface IConnectionProviderConfiguration
{
    Guid Id { get; }

    string Name { get; }
}

public interface IConnectionProviderConfiguration<TState> : IConnectionProviderConfiguration
    where TState : ProviderState
{
    IReadOnlyDictionary<TState, IStateHandlerConfiguration<TState, IConnectionProvider>>
        RegisteredStateHandlers { get; }
}
