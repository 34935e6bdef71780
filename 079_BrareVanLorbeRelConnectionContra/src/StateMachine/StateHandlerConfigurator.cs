/*
 * Maps each state to a handler builder, creating the builder on the first ForState call for that
 * state and reusing it afterwards, so repeated calls accumulate handlers. Build turns every
 * registered builder into a configuration. CopyFrom merges another configurator's builders state
 * by state.
 */
using BrareVan.LorbeRel.Connection.Contracts.Models;
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Connection.Contracts.StateMachine;

public class StateHandlerConfigurator<TState, TSubject> : IStateHandlerConfigurator<TState, TSubject>
{
    internal Dictionary<TState, StateHandlerConfigurationBuilder<TState, TSubject>> RegisteredStateBuilders { get; } = [];

    public IStateHandlerConfigurator<TState, TSubject> ForState(
        TState state,
        Action<IStateHandlerConfigurationBuilder<TState, TSubject>> configDelegate
    )
    {
        // Example: ForState(A, b => b.OnEntry(h1)) then ForState(A, b => b.OnEntry(h2)) leaves A's
        // entry list as [h1, h2].
        if (!RegisteredStateBuilders.TryGetValue(state, out StateHandlerConfigurationBuilder<TState, TSubject>? stateBuilder))
        {
            stateBuilder = new StateHandlerConfigurationBuilder<TState, TSubject>();
        }

        configDelegate(stateBuilder);
        // Stored only after the delegate returns, so if the delegate throws, a new builder is not
        // registered, though an existing one keeps whatever was already added.
        RegisteredStateBuilders[state] = stateBuilder;

        return this;
    }

    /// <summary>
    /// Returns a new dictionary on each call; states never passed to ForState have no entry.
    /// </summary>
    public IReadOnlyDictionary<TState, IStateHandlerConfiguration<TState, TSubject>> Build()
    {
        var result = new Dictionary<TState, IStateHandlerConfiguration<TState, TSubject>>();
        foreach ((TState state, StateHandlerConfigurationBuilder<TState, TSubject> builder) in RegisteredStateBuilders)
        {
            result[state] = builder.Build();
        }
        return result;
    }
}

internal static class StateHandlerConfiguratorExtensions
{
    internal static StateHandlerConfigurator<TState, TSubject> CopyFrom<
        TState, TOtherState, TSubject
    >(this StateHandlerConfigurator<TState, TSubject> @this, StateHandlerConfigurator<TOtherState, TSubject> other)
    where TState : TOtherState
    where TOtherState : BaseEnum
    {
        foreach ((TOtherState otherState, StateHandlerConfigurationBuilder<TOtherState, TSubject> otherBuilder) in other.RegisteredStateBuilders)
        {
            var state = otherState.As<TState>();
            // Missing states get an empty builder first, so the builder's CopyFrom always merges
            // into a registered builder.
            if (!@this.RegisteredStateBuilders.TryGetValue(state, out StateHandlerConfigurationBuilder<TState, TSubject>? builder))
            {
                builder = new StateHandlerConfigurationBuilder<TState, TSubject>();
                @this.RegisteredStateBuilders.Add(state, builder);
            }
            builder.CopyFrom(otherBuilder);
        }
        return @this;
    }
}
