/*
 * Moves between states of TState and notifies handlers registered per state. ChangeState first
 * asks CanTransitionTo, then runs a fixed sequence: hooks around the old state's exit handlers,
 * the old state's handlers for this destination, the State update, the new state's handlers for
 * this source, and hooks around the new state's entry handlers. Handler exceptions are logged and
 * swallowed, but hook exceptions reach the ChangeState caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Abstractions.StateMachine;
using BrareVan.LorbeRel.Connection.Contracts.Models;

namespace BrareVan.LorbeRel.Connection.Contracts.StateMachine;

/// <summary>
/// The main state machine class to inherit from.
/// Implement the Source and RegisteredStateHandlers properties.
/// Invoke ChangeState to change current state.
/// Override the On* methods to handle state changes from a rest-of-the-world perspective, i.e. before/after all state handlers are invoked.
/// </summary>
public abstract class BaseStateMachine<TState>
    where TState : BaseEnum
{
    private readonly ILogger<BaseStateMachine<TState>> _logger;
    private readonly IServiceProvider _serviceProvider;

    /// <summary>
    /// Starts as null, so the first ChangeState builds a Transition whose From is null, and the
    /// old-state handler steps are skipped.
    /// </summary>
    public TState State { get; private set; } = null!;

    protected abstract Guid Source { get; }

    protected abstract IReadOnlyDictionary<TState, IStateHandlerConfiguration<TState>> RegisteredStateHandlers { get; }

    /// <summary>
    /// The default accepts every change; returning false makes ChangeState throw before any hook or
    /// handler runs, which leaves State untouched.
    /// </summary>
    protected virtual Task<bool> CanTransitionTo(TState newState, object[] args) => Task.FromResult(true);

    protected async Task ChangeState(TState newState, params object[] args)
    {
        var oldState = State;

        if (!await CanTransitionTo(newState, args).ConfigureAwait(false))
        {
            throw new InvalidOperationException("Invalid state change requested: " + $"{oldState} -> {newState}.");
        }

        // Example: moving from A to B with args [x] gives From=A, To=B, the machine's service
        // provider and Source, and Args=[x], shared by every step below.
        var transition = new Transition<TState>(oldState, newState, _serviceProvider, Source, args);

        // An exception from an awaited hook stops the remaining steps; from OnTransitioning
        // onward, State already holds the new value.
        await OnBeforeExit(transition).ConfigureAwait(false);
        NotifyStateExit(transition);
        await OnAfterExit(transition).ConfigureAwait(false);

        NotifyTransitionStart(transition);

        // Updated after the transition-start handlers, so the exit hooks and those handlers still
        // see the old State, while OnTransitioning and later steps see the new one.
        State = newState;

        await OnTransitioning(transition).ConfigureAwait(false);

        NotifyTransitionEnd(transition);

        await OnBeforeEntry(transition).ConfigureAwait(false);
        NotifyStateEntry(transition);
        await OnAfterEntry(transition).ConfigureAwait(false);
    }

    protected virtual Task OnBeforeExit(Transition<TState> transition)
    {
        _logger.LogInformation("Executing OnBeforeExit({state})", transition.From);
        return Task.CompletedTask;
    }

    protected virtual Task OnAfterExit(Transition<TState> transition)
    {
        _logger.LogInformation("Executing OnAfterExit({state})", transition.From);
        return Task.CompletedTask;
    }

    protected virtual Task OnTransitioning(Transition<TState> transition)
    {
        _logger.LogInformation("Executing OnTransitioning({oldState} -> {newState})", transition.From, transition.To);
        return Task.CompletedTask;
    }

    protected virtual Task OnBeforeEntry(Transition<TState> transition)
    {
        _logger.LogInformation("Executing OnBeforeEntry({state})", transition.To);
        return Task.CompletedTask;
    }

    protected virtual Task OnAfterEntry(Transition<TState> transition)
    {
        _logger.LogInformation("Executing OnAfterEntry({state})", transition.To);
        return Task.CompletedTask;
    }

    private void NotifyStateExit(Transition<TState> transition) => NotifyStateChangeStep(transition, transition.From, c => c.OnStateExit);

    /// <summary>
    /// Looks up handlers registered on the old state for this particular destination; a missing key
    /// yields an empty set.
    /// </summary>
    private void NotifyTransitionStart(Transition<TState> transition) => NotifyStateChangeStep(
            transition,
            transition.From,
            c =>
            {
                c.OnTransitionTo.TryGetValue(transition.To, out var handlers);
                return handlers ?? Array.Empty<Action<Transition<TState>>>();
            });

    private void NotifyTransitionEnd(Transition<TState> transition) => NotifyStateChangeStep(
          transition,
          transition.To,
          c =>
          {
              // Guards the lookup against a null From, as on the first change, and returns no
              // handlers in that case.
              if (transition.From is null)
              {
                  return Array.Empty<Action<Transition<TState>>>();
              }

              c.OnTransitionFrom.TryGetValue(transition.From, out var handlers);
              return handlers ?? Array.Empty<Action<Transition<TState>>>();
          });

    private void NotifyStateEntry(Transition<TState> transition) => NotifyStateChangeStep(transition, transition.To, c => c.OnStateEntry);

    private void NotifyStateChangeStep(
        Transition<TState> transition,
        TState state,
        Func<IStateHandlerConfiguration<TState>, IReadOnlyCollection<Action<Transition<TState>>>> handlerSelector)
    {
        // A null state, or a state without a configuration, is skipped with a debug log rather
        // than treated as an error.
        if (state is null || !RegisteredStateHandlers.TryGetValue(state, out var handlerConfiguration))
        {
            _logger.LogDebug("No registered state handlers for {state}", state);
            return;
        }

        var handlers = handlerSelector(handlerConfiguration);

        foreach (var handler in handlers)
        {
            // Each handler is isolated: a throw is logged and the loop moves on, so one failing
            // handler neither stops the others nor aborts ChangeState.
            try
            {
                handler(transition);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "State machine handler threw an exception.");
            }
        }
    }
}
