/*
 * Collects callbacks for one state through chained calls and turns them into a
 * StateHandlerConfiguration. Exit and entry handlers go into flat lists. Transition handlers are
 * grouped per other state, with a list created the first time that state is used as a key.
 * Handlers are appended, so they keep the order in which they were added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.LorbeRel.Connection.Abstractions.StateMachine;

public class StateHandlerConfigurationBuilder<TState> : IStateHandlerConfigurationBuilder<TState>
{
    private readonly List<Action<Transition<TState>>> _onStateExit = [];
    /// <summary>
    /// Maps a source state to its handlers; the state machine reads these once this builder's state
    /// is entered from that source.
    /// </summary>
    private readonly Dictionary<TState, List<Action<Transition<TState>>>> _onTransitionFrom = [];
    private readonly Dictionary<TState, List<Action<Transition<TState>>>> _onTransitionTo = [];
    private readonly List<Action<Transition<TState>>> _onStateEntry = [];


    public IStateHandlerConfigurationBuilder<TState> OnExit(Action<Transition<TState>> handler)
    {
        _onStateExit.Add(handler);
        return this;
    }

    public IStateHandlerConfigurationBuilder<TState> OnEntry(Action<Transition<TState>> handler)
    {
        _onStateEntry.Add(handler);
        return this;
    }

    public IStateHandlerConfigurationBuilder<TState> OnTransitionTo(TState targetState, Action<Transition<TState>> handler)
    {
        // Creates the bucket on first use, so repeated calls for the same target append to it
        // rather than replace it.
        if (!_onTransitionTo.TryGetValue(targetState, out var list))
        {
            list = [];
            _onTransitionTo[targetState] = list;
        }

        list.Add(handler);
        return this;
    }

    public IStateHandlerConfigurationBuilder<TState> OnTransitionFrom(TState sourceState, Action<Transition<TState>> handler)
    {
        if (!_onTransitionFrom.TryGetValue(sourceState, out var list))
        {
            list = [];
            _onTransitionFrom[sourceState] = list;
        }

        list.Add(handler);
        return this;
    }

    /// <summary>
    /// The transition lists are copied into new dictionaries, so later calls on this builder don't
    /// change the transition handlers of a configuration that is already built.
    /// </summary>
    public IStateHandlerConfiguration<TState> Build() => new StateHandlerConfiguration<TState>(
            _onStateExit,
            _onTransitionFrom.ToDictionary(kv => kv.Key, kv => kv.Value.ToList() as IReadOnlyCollection<Action<Transition<TState>>>),
            _onTransitionTo.ToDictionary(kv => kv.Key, kv => kv.Value.ToList() as IReadOnlyCollection<Action<Transition<TState>>>),
            _onStateEntry);
}
