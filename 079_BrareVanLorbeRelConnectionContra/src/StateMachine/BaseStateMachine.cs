/*
 * Generic state machine base that a subclass drives by calling ChangeState or TryChangeState with
 * a target state. Each change is first checked by CanTransitionTo and then runs a fixed pipeline:
 * exit hooks and handlers for the old state, the switch of State, then entry hooks and handlers
 * for the new state. Overridable hooks add async work, while the handler lists come from
 * RegisteredStateHandlers, keyed by state. Handler exceptions are logged and swallowed, but hook
 * exceptions propagate and stop the pipeline wherever they occur.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Contracts.Exceptions;
using BrareVan.LorbeRel.Connection.Contracts.Models;

namespace BrareVan.LorbeRel.Connection.Contracts.StateMachine;

public abstract class BaseStateMachine<TState, TSubject> where TState : BaseEnum
{
    public TState State { get; private set; }
    protected abstract TSubject Self { get; }
    private readonly ILogger<BaseStateMachine<TState, TSubject>> _logger;
    private readonly IServiceProvider _serviceProvider;
    /// <summary>
    /// Keyed by the state whose exit, entry and outgoing or incoming transition actions the
    /// configuration holds; a state missing from the map simply has no handlers.
    /// </summary>
    protected abstract IReadOnlyDictionary<TState, IStateHandlerConfiguration<TState, TSubject>> RegisteredStateHandlers { get; }

    protected BaseStateMachine(ILogger<BaseStateMachine<TState, TSubject>> logger, IServiceProvider serviceProvider)
    {
        _logger = logger;
        _serviceProvider = serviceProvider;
        // Starts in the state with the empty Id (Init), which providers check before connecting.
        State = BaseEnum.GetAll<TState>().FirstOrDefault(s => s.Id == Guid.Empty)!;
    }

    /// <summary>
    /// The default allows every transition. An override that returns false makes ChangeState throw
    /// and TryChangeState return false.
    /// </summary>
    protected virtual Task<bool> CanTransitionTo(TState newState, object[] args)
    {
        return Task.FromResult(true);
    }

    protected Task ChangeState(TState newState, params object[] args)
    {
        // The named error argument selects the overload that takes an error and passes null.
        return ChangeState(newState, error: null, args);
    }

    protected async Task ChangeState(TState newState, ConnectionException? error, params object[] args)
    {
        if (!await CanTransitionTo(newState, args).ConfigureAwait(false))
        {
            throw new InvalidOperationException($"Invalid state change requested: {State} -> {newState}.");
        }

        await ExecuteTransition(newState, error, args).ConfigureAwait(false);
    }

    protected Task<bool> TryChangeState(TState newState, params object[] args)
    {
        return TryChangeState(newState, error: null, args);
    }

    protected async Task<bool> TryChangeState(TState newState, ConnectionException? error, params object[] args)
    {
        if (!await CanTransitionTo(newState, args).ConfigureAwait(false))
        {
            // Unlike ChangeState, a rejected change is logged as a warning and reported through
            // the return value instead of an exception.
            _logger.LogWarning("Dropped an invalid state change: {oldState} -> {newState}", State, newState);
            return false;
        }

        await ExecuteTransition(newState, error, args).ConfigureAwait(false);
        return true;
    }

    private async Task ExecuteTransition(TState newState, ConnectionException? error, object[] args)
    {
        var oldState = this.State;
        // One transition object, holding both states, the subject, services, arguments and error,
        // is built up front and passed unchanged to every hook and handler.
        var transition = new Transition<TState, TSubject>(oldState, newState, Self, _serviceProvider, args, error);

        await OnBeforeExit(transition).ConfigureAwait(false);
        NotifyStateExit(transition);
        await OnAfterExit(transition).ConfigureAwait(false);

        NotifyTransitionStart(transition);
        // Outgoing handlers run while State still holds the old value; from here on,
        // OnTransitioning and everything after it see the new state. If a later hook throws, State
        // stays at the new value.
        this.State = newState;
        await OnTransitioning(transition).ConfigureAwait(false);
        NotifyTransitionEnd(transition);

        await OnBeforeEntry(transition).ConfigureAwait(false);
        NotifyStateEntry(transition);
        await OnAfterEntry(transition).ConfigureAwait(false);
    }

    protected virtual Task OnBeforeExit(ITransition<TState, TSubject> transition)
    {
        _logger.LogInformation("Executing OnBeforeExit({state})", transition.From);
        return Task.CompletedTask;
    }
    
    protected virtual Task OnAfterExit(ITransition<TState, TSubject> transition)
    {
        _logger.LogInformation("Executing OnAfterExit({state})", transition.From);
        return Task.CompletedTask;
    }
    
    protected virtual Task OnTransitioning(ITransition<TState, TSubject> transition)
    {
        _logger.LogInformation("Executing OnTransitioning({oldState} -> {newState})", transition.From, transition.To);
        return Task.CompletedTask;
    }

    protected virtual Task OnBeforeEntry(ITransition<TState, TSubject> transition)
    {
        _logger.LogInformation("Executing OnBeforeEntry({state})", transition.To);
        return Task.CompletedTask;
    }

    protected virtual Task OnAfterEntry(ITransition<TState, TSubject> transition)
    {
        _logger.LogInformation("Executing OnAfterEntry({state})", transition.To);
        return Task.CompletedTask;
    }

    private void NotifyStateExit(ITransition<TState, TSubject> transition)
    {
        NotifyStateChangeStep(transition, transition.From, c => c.OnStateExit);
    }

    private void NotifyTransitionStart(ITransition<TState, TSubject> transition)
    {
        NotifyStateChangeStep(transition, transition.From, 
            c =>
            {
                // TryGetValue leaves the list null when no action is registered for the target,
                // and the empty fallback turns that into a no-op.
                c.OnTransitionTo.TryGetValue(transition.To, out var transitionActions);
                return transitionActions ?? [];
            });
    }

    private void NotifyTransitionEnd(ITransition<TState, TSubject> transition)
    {
        NotifyStateChangeStep(transition, transition.To,
            c =>
            {
                // Looks up the actions the new state registered for arriving from the old one.
                c.OnTransitionFrom.TryGetValue(transition.From, out var transitionActions);
                return transitionActions ?? [];
            });
    }
    
    private void NotifyStateEntry(ITransition<TState, TSubject> transition)
    {
        NotifyStateChangeStep(transition, transition.To, c => c.OnStateEntry);
    }

    private void NotifyStateChangeStep(ITransition<TState, TSubject> transition, TState state, Func<IStateHandlerConfiguration<TState, TSubject>, IReadOnlyCollection<Action<ITransition<TState, TSubject>>>> handlerSelector)
    {
        if (!RegisteredStateHandlers.TryGetValue(state, out var configuration))
        {
            _logger.LogDebug("No registered state handlers for {state}", state);
            return;
        }

        foreach (var stateHandler in handlerSelector(configuration))
        {
            // Each handler runs in its own try block, so one failure neither stops later handlers
            // nor aborts the transition.
            try
            {
                stateHandler(transition);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "State machine handler threw an exception.");
            }
        }
    }
}
