/*
 * Runs a connection over a rotating list of providers and mirrors the active provider's state onto
 * the flow's own state machine. Start subscribes to the shared transition pipe and starts the
 * first provider. Each provider event is queued on a work queue, and events from any provider
 * other than the active one are ignored. A provider failure moves the flow to Retrying, which
 * starts the next provider, or to Failed when rotation fails. Shutdown stops the flow, waits on a
 * barrier released by a terminal state, then disposes the queue and unsubscribes. DisposeAsync
 * also disposes the provider scopes.
 */
using BrareVan.LorbeRel.Connection.Contracts.Flow;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;
using BrareVan.LorbeRel.Connection.Contracts.Concurrency;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Core;
using BrareVan.LorbeRel.Connection.Providers;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Connection.Flow;

/// <summary>
/// Implements connection flow logic.
/// </summary>
internal class ConnectionFlow(
    IServiceProvider serviceProvider,
    IConnectionFlowConfiguration configuration,
    ILogger<ConnectionFlow> logger,
    IEnumerable<IConnectionProvider> providers,
    IProviderTransitionPipe transitionPipe)
    : BaseStateMachine<FlowState, IConnectionFlow>(logger, serviceProvider), IConnectionFlow
{
    private readonly IConnectionFlowConfiguration _configuration = configuration;
    private readonly ILogger<ConnectionFlow> _logger = logger;
    private readonly IProviderTransitionPipe _transitionPipe = transitionPipe;
    /// <summary>
    /// ActiveItem is the provider whose events are honoured and which Stop stops.
    /// </summary>
    private readonly ConcurrentRoundRobinList<IConnectionProvider> _providers = new(providers, false);
    /// <summary>
    /// Provider events and the stop transition are queued here instead of running on the caller's
    /// thread. The queue is disposed only after the shutdown barrier opens.
    /// </summary>
    private readonly SequentialWorkQueue _transitionQueue = new(logger);
    private readonly object _runningLock = new();

    private bool _isRunning;
    /// <summary>
    /// Stop sets this on the caller's thread and Translate reads it inside queued work. A provider
    /// failure after a stop request therefore maps to Disconnected rather than Retrying.
    /// </summary>
    private volatile bool _stopRequested;

    private readonly object _shutdownLock = new();
    private Task? _shutdown;
    /// <summary>
    /// Completed when the flow enters Failed or Disconnected, or when nothing will lead there
    /// (Start failing, or no active provider at shutdown). Continuations run asynchronously so the
    /// awaiting shutdown does not run inline inside TrySetResult.
    /// </summary>
    private readonly TaskCompletionSource _shutdownBarrier = new(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <inheritdoc />
    public Guid Id => _configuration.Id;
    /// <inheritdoc />
    protected override IConnectionFlow Self => this;

    /// <inheritdoc />
    protected override IReadOnlyDictionary<FlowState, IStateHandlerConfiguration<FlowState, IConnectionFlow>> RegisteredStateHandlers
        => _configuration.RegisteredStateHandlers;

    /// <inheritdoc />
    public void Start()
    {
        _logger.LogDebug("Starting flow {id} - {name}", _configuration.Id, _configuration.Name);

        // The barrier is released before throwing so that a later Shutdown or DisposeAsync does
        // not wait for a terminal state that cannot come.
        if (_providers.Count == 0)
        {
            _shutdownBarrier.TrySetResult();
            throw new ApplicationException("No connection providers are available.");
        }

        // Only the running flag is guarded. A second Start logs a warning and returns without
        // subscribing again.
        lock (_runningLock)
        {
            if (_isRunning)
            {
                _logger.LogWarning("Cannot start a running connection flow");
                return;
            }
            _isRunning = true;
        }

        // The subscription is made before the first provider starts, so transitions raised during
        // its Start are already routed to HandleProviderState.
        _transitionPipe.Subscribe(HandleProviderState);

        if (!TryConnectWithNextProvider())
        {
            _shutdownBarrier.TrySetResult();
            throw new ApplicationException("Unable to rotate & start the first provider.");
        }
    }

    /// <inheritdoc />
    public void Stop()
    {
        // The flag is set first so that a failure reported while stopping translates to
        // Disconnected. The Disconnecting transition is queued behind pending provider events, and
        // only when there is an active provider.
        _stopRequested = true;

        if (_providers.HasActiveItem)
        {
            _transitionQueue.Enqueue(() => TryChangeState(FlowState.Disconnecting));
        }

        _providers.ActiveItem?.Stop();
    }

    /// <inheritdoc />
    protected override Task<bool> CanTransitionTo(FlowState newState, object[] args)
        => Task.FromResult(_allowedTransitions.TryGetValue(State, out var possibleStates)
            && possibleStates.Contains(newState));

    /// <inheritdoc />
    protected override async Task OnAfterEntry(ITransition<FlowState, IConnectionFlow> transition)
    {
        await base.OnAfterEntry(transition).ConfigureAwait(false);

        // Terminal states open the shutdown barrier after the base entry logic has run.
        if (transition.To == FlowState.Failed || transition.To == FlowState.Disconnected)
            _shutdownBarrier.TrySetResult();
    }

    private bool TryConnectWithNextProvider()
    {
        // On success the visitor starts the provider it receives. A false result is logged with
        // the list size and returned, and the caller then either throws (Start) or fails the flow
        // (RotateToNextProvider).
        var success = _providers.TryRotateAndVisit(out _, currentProvider =>
        {
            currentProvider?.Start();
        });

        if (!success)
            _logger.LogError("Unable to rotate to next connection provider. Provider queue size: {count}", _providers.Count);

        return success;
    }

    private void HandleProviderState(ITransition<ProviderState, IConnectionProvider> transition)
    {
        // A false result means the queue took no work, so the event is only logged.
        if (!_transitionQueue.Enqueue(() => ProcessProviderState(transition)))
        {
            _logger.LogWarning("Dropped a provider transition ({from}->{to}). The flow is no longer accepting them.",
                transition.From, transition.To);
        }
    }

    private async Task ProcessProviderState(ITransition<ProviderState, IConnectionProvider> transition)
    {
        var activeProvider = _providers.ActiveItem;

        // Events from a replaced provider are logged and ignored.
        if (!ReferenceEquals(transition.Subject, activeProvider))
        {
            _logger.LogWarning(
                "Received a transition event from an inactive ({inactive_provider}) connection provider. Current: {current_provider}.",
                transition.Subject.Id, activeProvider?.Id);
            return;
        }

        _logger.LogDebug("HandleProviderState({from}->{to})", transition.From, transition.To);

        var newFlowState = Translate(transition.To);

        // The change is attempted only when the translated state differs, because the table allows
        // no self-transitions; a refused change ends processing. Retrying is checked afterwards
        // against the current state. If the next provider fails before reporting Connecting while
        // the flow is already Retrying, the state stays the same and another rotation still
        // happens.
        if (State != newFlowState
            && !await TryChangeState(newFlowState, transition.Error).ConfigureAwait(false))
        {
            return;
        }

        if (State == FlowState.Retrying)
        {
            await RotateToNextProvider().ConfigureAwait(false);
        }
    }

    private async Task RotateToNextProvider()
    {
        if (!TryConnectWithNextProvider())
        {
            // If no further provider can be reached, the flow ends in Failed, which also opens the
            // shutdown barrier.
            await ChangeState(FlowState.Failed).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// The order of the Failed arms matters: a stop request wins and gives Disconnected, otherwise
    /// a non-empty provider list gives Retrying. Unmapped provider states keep the current flow
    /// state, so ProcessProviderState sees no change.
    /// </summary>
    private FlowState Translate(ProviderState providerState) => providerState switch
    {
        _ when providerState == ProviderState.Connecting => FlowState.Connecting,
        _ when providerState == ProviderState.Connected => FlowState.Connected,
        _ when providerState == ProviderState.Disconnecting => FlowState.Disconnecting,
        _ when providerState == ProviderState.Disconnected => FlowState.Disconnected,
        _ when providerState == ProviderState.Failed && _stopRequested => FlowState.Disconnected,
        _ when providerState == ProviderState.Failed && _providers.Count > 0 => FlowState.Retrying,
        _ when providerState == ProviderState.Failed => FlowState.Failed,
        _ => State,
    };


    /// <summary>
    /// CanTransitionTo consults this table. Disconnected and Failed have no exits, which makes them
    /// terminal. For example Connected to Retrying is allowed, while Disconnecting to Connecting is
    /// refused.
    /// </summary>
    private static readonly IReadOnlyDictionary<FlowState, IReadOnlyCollection<FlowState>> _allowedTransitions = new Dictionary<FlowState, IReadOnlyCollection<FlowState>>
    {
        // The first provider may fail before it reports Connecting (CalroRio fetches its credentials first).
        [FlowState.Init] = [FlowState.Connecting, FlowState.Retrying, FlowState.Failed],
        [FlowState.Connecting] = [FlowState.Connected, FlowState.Retrying, FlowState.Disconnecting, FlowState.Disconnected, FlowState.Failed],
        [FlowState.Connected] = [FlowState.Connecting, FlowState.Retrying, FlowState.Disconnecting, FlowState.Disconnected, FlowState.Failed],
        [FlowState.Disconnecting] = [FlowState.Disconnected, FlowState.Failed],
        [FlowState.Retrying] = [FlowState.Connecting, FlowState.Disconnecting, FlowState.Disconnected, FlowState.Failed],
        [FlowState.Disconnected] = [],
        [FlowState.Failed] = [],
    };

    /// <summary>
    /// Shuts down the state machine. After shutting down,
    /// further state handlers and state transitions will no longer
    /// be triggered. This method may be called multiple times.
    /// </summary>
    public Task Shutdown()
    {
        lock (_shutdownLock)
        {
            // The lock combined with the null-coalescing assignment makes every call, and
            // DisposeAsync too, share one shutdown task, so it runs at most once.
            return _shutdown ??= ExecuteShutdown();
        }
    }

    private async Task ExecuteShutdown()
    {
        // Without an active provider, Stop queues no transition toward a terminal state, so the
        // barrier is opened now instead of waiting indefinitely.
        if (!_providers.HasActiveItem)
        {
            _shutdownBarrier.TrySetResult();
        }

        Stop();

        // The queue is disposed only after a terminal state has been entered, so the entry
        // handlers for Disconnected or Failed have already run through it.
        await _shutdownBarrier.Task.ConfigureAwait(false);

        await _transitionQueue.DisposeAsync().ConfigureAwait(false);

        _transitionPipe.Unsubscribe(HandleProviderState);
    }

    /// <summary>
    /// Shuts down and disposes the connection flow asynchronously.
    /// If you don't shut down before disposing, some state handlers may
    /// not be triggered as the disposal does not wait until all requested
    /// state transitions are processed.
    ///
    /// Preferred for a controlled connection flow disposal.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        Task shutdown;
        lock (_shutdownLock)
        {
            if (_shutdown == null)
            {
                _logger.LogWarning("The connection flow is being disposed without being shut down first, some state handlers may not trigger!");
            }

            // Disposing without a prior Shutdown still starts the same single shutdown under the
            // same lock, so the two calls cannot both run it.
            shutdown = _shutdown ?? (_shutdown = ExecuteShutdown());
        }

        await shutdown.ConfigureAwait(false);
        // Scopes are disposed only after shutdown completes, so providers are stopped before their
        // scoped services go away. A scope that throws is logged, and the remaining scopes are
        // still disposed.
        await DisposeProviderScopes().ConfigureAwait(false);
    }

    private async Task DisposeProviderScopes()
    {
        foreach (var providerConfig in _configuration.ProviderConfigurations)
        {
            try
            {
                if (providerConfig.Scope is IAsyncDisposable asyncDisposable)
                    await asyncDisposable.DisposeAsync().ConfigureAwait(false);
                else
                    providerConfig.Scope.Dispose();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to dispose a connection provider scope");
            }
        }
    }
}
