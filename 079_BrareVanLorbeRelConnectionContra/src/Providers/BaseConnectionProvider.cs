using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Contracts.Exceptions;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;

namespace BrareVan.LorbeRel.Connection.Contracts.Providers;

/// <summary>
/// Base provider
/// </summary>
public abstract class BaseConnectionProvider : BaseConnectionProvider<ProviderState>
{
    /// <inheritdoc cref="BaseConnectionProvider{TState}.BaseConnectionProvider"/>
    protected BaseConnectionProvider(ILogger<BaseConnectionProvider<ProviderState>> logger, IServiceProvider serviceProvider) : base(logger, serviceProvider)
    {
    }

    /// <inheritdoc/>
    protected override ProviderState TranslateToProviderState(ProviderState state) => state;

    /// <inheritdoc />
    protected override Task OnException(Exception ex)
        => ChangeState(ProviderState.Failed, error: AsConnectionException(ex, Id));
}

/// <summary>
/// Base provider with extended state machine
/// </summary>
public abstract class BaseConnectionProvider<TState> : BaseStateMachine<TState, IConnectionProvider>, IConnectionProvider
    where TState : ProviderState
{
    /// <summary>
    /// Typed as plain ILogger so the same field serves every closed TState.
    /// </summary>
    private readonly ILogger _logger;
    /// <summary>
    /// One token source lives for the whole provider. Once Stop cancels it, it is never reset, so
    /// the same instance cannot connect again.
    /// </summary>
    private readonly CancellationTokenSource _cts;
    /// <summary>
    /// Guards only _connectionTask. Start and DisposeAsync both read or set it under this lock.
    /// </summary>
    private readonly object _syncRoot;
    /// <summary>
    /// Stays null until the first Start and is never cleared. That makes Start a one-shot even
    /// after the connection task completes or is stopped.
    /// </summary>
    private Task? _connectionTask;

    /// <inheritdoc />
    public abstract Guid Id { get; }

    /// <summary>
    /// Converts the current connection state to the generic <see cref="ProviderState"/>.
    /// </summary>
    /// <remarks>This method must be implemented by derived classes to provide the logic that translates the
    /// current connection state to the generic representation. The returned <see cref="ProviderState"/> can be used by
    /// the current connection to view the current state.</remarks>
    protected abstract ProviderState TranslateToProviderState(TState state);

    /// <summary>
    /// This is an implementation of <see cref="IConnectionProvider.Connect"/>
    /// </summary>
    protected abstract Task Connect(CancellationToken ct);

    /// <summary>
    /// Called when an unhandled exception is thrown during the connection process.
    /// </summary>
    /// <remarks>This method must be implemented by derived classes to handle any exceptions that occur
    /// during the connection state machine's execution. Use this method to log errors, take corrective actions, or
    /// perform cleanup as needed when an exception is encountered.</remarks>
    /// <param name="ex">The exception that was raised during the connection attempt. Cannot be null.</param>
    protected abstract Task OnException(Exception ex);

    /// <inheritdoc/>
    protected BaseConnectionProvider(ILogger<BaseConnectionProvider<TState>> logger, IServiceProvider serviceProvider) : base(logger, serviceProvider)
    {
        _logger = logger;
        _cts = new CancellationTokenSource();
        _syncRoot = new();
    }

    /// <inheritdoc />
    public ProviderState State => TranslateToProviderState(NativeState);

    /// <inheritdoc />
    protected override IConnectionProvider Self => this;

    /// <summary>
    /// The subclass specific current connection state.
    /// </summary>
    public TState NativeState => base.State;

    /// <inheritdoc/>
    public void Start()
    {
        lock (_syncRoot)
        {
            // A second Start is ignored with a warning rather than running Connect twice in
            // parallel.
            if (_connectionTask is not null)
            {
                _logger.LogWarning("Cannot start a running provider");
                return;
            }
            // Runs on the thread pool so Start returns at once. Any failure is handled inside
            // SafeConnect instead of surfacing from Start.
            _connectionTask = Task.Run(SafeConnect);
        }
    }

    /// <inheritdoc/>
    public void Stop() => _cts.Cancel();

    /// <summary>
    /// Wraps an exception into a <see cref="ConnectionException"/> for other layers.
    /// </summary>
    /// <param name="exception">Exception that has occurred.</param>
    /// <param name="providerId">Provider that the exception belongs to</param>
    /// <returns>Wrapped exception.</returns>
    protected static ConnectionException AsConnectionException(Exception exception, in Guid providerId)
    {
        // An existing ConnectionException is reused rather than wrapped, so its ProviderId is
        // overwritten in place. Anything else keeps the original as InnerException.
        var result = exception as ConnectionException
                     ?? new ConnectionException(exception.Message, exception);

        result.ProviderId = providerId;

        return result;
    }

    /// <summary>
    /// Never lets Connect's exception fault the background task: it is logged and routed to
    /// OnException. If OnException itself throws, that exception faults the task that DisposeAsync
    /// awaits.
    /// </summary>
    private async Task SafeConnect()
    {
        try
        {
            await Connect(_cts.Token).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.LogCritical(ex, "Connection state machine failed");
            await OnException(ex).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Asynchronously performs application-defined tasks associated with freeing, releasing, or resetting unmanaged
    /// resources.
    /// </summary>
    /// <remarks>Override this method in a derived class to implement custom asynchronous cleanup logic. The
    /// method is typically called by the public DisposeAsync implementation and is not intended to be called directly
    /// from user code. This method is invoked after the BaseConnectionProvider has transitioned to a disposed state, so
    /// it should not rely on state prior to disposal.</remarks>
    /// <returns>A ValueTask that represents the asynchronous dispose operation. The task completes after all unmanaged
    /// resources have been released.</returns>
    protected virtual ValueTask DisposeAsyncCore() => ValueTask.CompletedTask;

    /// <summary>
    /// The order matters. Cancel first so Connect observes the token, then wait for it to unwind,
    /// and only then release resources.
    /// </summary>
    async ValueTask IAsyncDisposable.DisposeAsync()
    {
        try
        {
            Stop();
            Task connectionTask;
            // The task is copied under the lock and awaited outside it, because awaiting inside a
            // lock is not allowed.
            lock (_syncRoot)
            {
                if (_connectionTask is null)
                {
                    // Returning here still runs the finally block, so a provider that was never
                    // started still gets DisposeAsyncCore and token disposal.
                    return;
                }
                connectionTask = _connectionTask;
            }
            await connectionTask.ConfigureAwait(false);
        }
        finally
        {
            // Runs after the connection task has finished, or after awaiting it threw, so
            // subclasses clean up once Connect is no longer running.
            await DisposeAsyncCore().ConfigureAwait(false);
            _cts.Dispose();
        }
    }
}
