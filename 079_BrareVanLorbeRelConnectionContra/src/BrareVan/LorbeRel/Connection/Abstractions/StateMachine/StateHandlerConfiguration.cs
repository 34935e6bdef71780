using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Connection.Abstractions.StateMachine;

/// <summary>
/// Immutable record holding the four handler groups produced by
/// StateHandlerConfigurationBuilder.Build; its positional properties satisfy
/// IStateHandlerConfiguration directly, so it adds no behaviour of its own.
/// </summary>
internal record StateHandlerConfiguration<TState>(
    IReadOnlyCollection<Action<Transition<TState>>> OnStateExit,
    IReadOnlyDictionary<TState, IReadOnlyCollection<Action<Transition<TState>>>> OnTransitionFrom,
    IReadOnlyDictionary<TState, IReadOnlyCollection<Action<Transition<TState>>>> OnTransitionTo,
    IReadOnlyCollection<Action<Transition<TState>>> OnStateEntry) : IStateHandlerConfiguration<TState>;
