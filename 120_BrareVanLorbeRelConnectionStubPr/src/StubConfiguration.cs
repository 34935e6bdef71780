/*
 * Holds the settings a stub provider is built from: a name, a flag that makes the connect attempt
 * fail, and the state handlers keyed by StubState.
 */
using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;

namespace BrareVan.LorbeRel.Connection.StubProvider;

public class StubConfiguration : IConnectionProviderConfiguration<StubState>
{
    /// <summary>
    /// A new Guid is drawn for each instance, and the provider reports it as its own Id.
    /// </summary>
    public Guid Id { get; } = Guid.NewGuid();
    public string Name { get; init; } = string.Empty;
    public bool Fail { get; init; }
    public IReadOnlyDictionary<StubState, IStateHandlerConfiguration<StubState, IConnectionProvider>>
        RegisteredStateHandlers { get; init; } =
        new Dictionary<StubState, IStateHandlerConfiguration<StubState, IConnectionProvider>>();
}
