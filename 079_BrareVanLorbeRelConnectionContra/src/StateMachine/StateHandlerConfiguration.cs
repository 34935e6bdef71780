/*
 * Immutable result of building one state's handlers: actions run on leaving it, actions keyed by
 * the state a transition comes from or goes to, and actions run on entering it.
 */
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Connection.Contracts.StateMachine;

internal record StateHandlerConfiguration<TState, TSubject>(
    IReadOnlyCollection<Action<ITransition<TState, TSubject>>> OnStateExit,
    IReadOnlyDictionary<TState, IReadOnlyCollection<Action<ITransition<TState, TSubject>>>> OnTransitionFrom,
    IReadOnlyDictionary<TState, IReadOnlyCollection<Action<ITransition<TState, TSubject>>>> OnTransitionTo,
    IReadOnlyCollection<Action<ITransition<TState, TSubject>>> OnStateEntry
) : IStateHandlerConfiguration<TState, TSubject>;
