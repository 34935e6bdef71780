using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Connection.Abstractions.StateMachine;

/// <summary>
/// Provides the ability to configure state transitions and handle events for states in a generic state machine.
/// </summary>
public interface IStateHandlerConfigurator<TState>
{
    /// <summary>
    /// Defines configuration settings for the specified state.
    /// </summary>
    /// <param name="state">State to apply configuration for.</param>
    /// <param name="configDelegate">Delegate to register state handler and set up state behavior.</param>
    IStateHandlerConfigurator<TState> ForState(TState state, Action<StateHandlerConfigurationBuilder<TState>> configDelegate);
    
    /// <summary>
    /// Builds state configuration settings for a generic state machine.
    /// </summary>
    /// <returns>Dictionary of states and their configurations.</returns>
    IReadOnlyDictionary<TState, IStateHandlerConfiguration<TState>> Build();
}
