/*
 * Maps each state to the handler configuration made by running a caller-supplied delegate on a
 * fresh builder. Calling ForState twice for one state replaces the earlier configuration instead
 * of merging the two.
 */
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Connection.Abstractions.StateMachine;

public class StateHandlerConfigurator<TState> : IStateHandlerConfigurator<TState>
{
    private Dictionary<TState, IStateHandlerConfiguration<TState>> _registeredStateHandlers = [];

    public IStateHandlerConfigurator<TState> ForState(TState state, Action<StateHandlerConfigurationBuilder<TState>> configDelegate)
    {
        var stateHandlerConfiguration = new StateHandlerConfigurationBuilder<TState>();

        configDelegate(stateHandlerConfiguration);

        _registeredStateHandlers[state] = stateHandlerConfiguration.Build();

        return this;
    }

    /// <summary>
    /// Returns the live dictionary itself, not a copy.
    /// </summary>
    public IReadOnlyDictionary<TState, IStateHandlerConfiguration<TState>> Build() => _registeredStateHandlers;
}
