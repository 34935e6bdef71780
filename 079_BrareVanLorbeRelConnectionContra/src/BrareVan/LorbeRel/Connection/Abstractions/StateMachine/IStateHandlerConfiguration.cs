/*
 * Defines a fluent contract for collecting per-state callbacks and the read-only configuration it
 * produces. Each builder method adds one handler and returns the builder for chaining. Build turns
 * the collected handlers into a configuration whose dictionaries key transition handlers by the
 * other state of the transition.
 */
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Connection.Abstractions.StateMachine;

public interface IStateHandlerConfigurationBuilder<TState>
{
    IStateHandlerConfigurationBuilder<TState> OnExit(Action<Transition<TState>> handler);

    IStateHandlerConfigurationBuilder<TState> OnEntry(Action<Transition<TState>> handler);

    IStateHandlerConfigurationBuilder<TState> OnTransitionTo(TState targetState, Action<Transition<TState>> handler);

    IStateHandlerConfigurationBuilder<TState> OnTransitionFrom(TState sourceState, Action<Transition<TState>> handler);

    IStateHandlerConfiguration<TState> Build();
}

public interface IStateHandlerConfiguration<TState>
{
    IReadOnlyCollection<Action<Transition<TState>>> OnStateExit { get; }

    /// <summary>
    /// Keys are the source states of incoming transitions; the state this configuration is
    /// registered for is the destination.
    /// </summary>
    IReadOnlyDictionary<TState, IReadOnlyCollection<Action<Transition<TState>>>> OnTransitionFrom { get; }

    IReadOnlyDictionary<TState, IReadOnlyCollection<Action<Transition<TState>>>> OnTransitionTo { get; }

    IReadOnlyCollection<Action<Transition<TState>>> OnStateEntry { get; }
}
