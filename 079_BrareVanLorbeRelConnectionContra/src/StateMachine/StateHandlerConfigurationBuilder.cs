/*
 * Collects one state's handler actions, which StateHandlerConfigurator later turns into
 * configurations. The On methods append to lists in call order and return the builder for
 * chaining. Build snapshots the lists into a StateHandlerConfiguration. CopyFrom merges another
 * builder's lists into this one, placing the other builder's actions after the existing ones.
 */
using BrareVan.LorbeRel.Connection.Contracts.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.LorbeRel.Connection.Contracts.StateMachine;

public class StateHandlerConfigurationBuilder<TState, TSubject> : IStateHandlerConfigurationBuilder<TState, TSubject>
{
    /// <summary>
    /// Internal, which lets CopyFrom in this assembly read and append to these lists directly.
    /// </summary>
    internal List<Action<ITransition<TState, TSubject>>> StateExitActions { get; } = [];

    /// <summary>
    /// Keyed by the state a transition comes from; each key holds its handlers in registration
    /// order.
    /// </summary>
    internal Dictionary<TState, List<Action<ITransition<TState, TSubject>>>> TransitionFromActions { get; } = [];

    internal Dictionary<TState, List<Action<ITransition<TState, TSubject>>>> TransitionToActions { get; } = [];

    internal List<Action<ITransition<TState, TSubject>>> StateEntryActions { get; } = [];

    public IStateHandlerConfigurationBuilder<TState, TSubject> OnExit(Action<ITransition<TState, TSubject>> handler)
    {
        StateExitActions.Add(handler);
        return this;
    }

    public IStateHandlerConfigurationBuilder<TState, TSubject> OnEntry(Action<ITransition<TState, TSubject>> handler)
    {
        StateEntryActions.Add(handler);
        return this;
    }

    public IStateHandlerConfigurationBuilder<TState, TSubject> OnTransitionTo(
        TState targetState,
        Action<ITransition<TState, TSubject>> handler
    )
    {
        // The list is created on the first handler for a target, so only targets that have
        // handlers get keys; a handler added twice is stored twice.
        if (!TransitionToActions.TryGetValue(targetState, out List<Action<ITransition<TState, TSubject>>>? value))
        {
            value = new List<Action<ITransition<TState, TSubject>>>();
            TransitionToActions[targetState] = value;
        }

        value.Add(handler);
        return this;
    }

    public IStateHandlerConfigurationBuilder<TState, TSubject> OnTransitionFrom(
        TState sourceState,
        Action<ITransition<TState, TSubject>> handler
    )
    {
        if (!TransitionFromActions.TryGetValue(sourceState, out List<Action<ITransition<TState, TSubject>>>? value))
        {
            value = new List<Action<ITransition<TState, TSubject>>>();
            TransitionFromActions[sourceState] = value;
        }

        value.Add(handler);
        return this;
    }

    /// <summary>
    /// Transition lists are copied into new lists, so later On calls do not change them, while the
    /// entry and exit lists are passed as is and stay shared with this builder.
    /// </summary>
    public IStateHandlerConfiguration<TState, TSubject> Build() =>
        new StateHandlerConfiguration<TState, TSubject>(
            StateExitActions,
            TransitionFromActions.ToDictionary(kv => kv.Key, kv => kv.Value.ToList() as IReadOnlyCollection<Action<ITransition<TState, TSubject>>>),
            TransitionToActions.ToDictionary(kv => kv.Key, kv => kv.Value.ToList() as IReadOnlyCollection<Action<ITransition<TState, TSubject>>>),
            StateEntryActions
        );
}

internal static class StateHandlerConfigurationBuilderExtensions
{
    /// <summary>
    /// Merges another builder, whose state type is a base of TState, into this one, converting each
    /// key with As. Actions are appended and never deduplicated, so copying the same builder twice
    /// doubles every list. Example: this entry list [a] and other [b] give [a, b].
    /// </summary>
    internal static StateHandlerConfigurationBuilder<TState, TSubject> CopyFrom<
    TState, TOtherState, TSubject
>(this StateHandlerConfigurationBuilder<TState, TSubject> @this, StateHandlerConfigurationBuilder<TOtherState, TSubject> other)
    where TState : TOtherState
    where TOtherState : BaseEnum
    {
        @this.StateExitActions.AddRange(other.StateExitActions);

        foreach ((TOtherState state, List<Action<ITransition<TOtherState, TSubject>>> actions) in other.TransitionFromActions)
        {
            var stateTyped = state.As<TState>();
            // A key missing here gets a new empty list, stored and assigned in one expression,
            // before the other builder's actions are appended to it.
            if (!@this.TransitionFromActions.TryGetValue(stateTyped, out List<Action<ITransition<TState, TSubject>>>? transitionActions))
            {
                transitionActions = @this.TransitionFromActions[stateTyped] = new List<Action<ITransition<TState, TSubject>>>();
            }

            transitionActions.AddRange(actions);
        }

        foreach ((TOtherState state, List<Action<ITransition<TOtherState, TSubject>>> actions) in other.TransitionToActions)
        {
            var stateTyped = state.As<TState>();
            if (!@this.TransitionToActions.TryGetValue(stateTyped, out List<Action<ITransition<TState, TSubject>>>? transitionActions))
            {
                transitionActions = @this.TransitionToActions[stateTyped] = new List<Action<ITransition<TState, TSubject>>>();
            }

            transitionActions.AddRange(actions);
        }

        @this.StateEntryActions.AddRange(other.StateEntryActions);

        return @this;
    }
}
