namespace BrareVan.Communication.Pipes.PubSub;

/// <summary>
/// Publishes events to every observed server that subscribed to them.
/// </summary>
public interface IEventSource
{
    Task Publish<T>(T message, CancellationToken token = default);

    Task Publish<T>(T message, Func<PipeError, Exception> toException, CancellationToken token = default);
}

/// <summary>
/// Subscriptions to events published by other processes.
/// </summary>
public interface IEventTarget
{
    void Subscribe<T>(Func<T, Task> handler);

    void Subscribe<T>(Func<T, CancellationToken, Task> handler);

    void Unsubscribe<T>(Func<T, Task> handler);

    void Unsubscribe<T>(Func<T, CancellationToken, Task> handler);
}

/// <summary>
/// Sends a command to the first observed server that handles it.
/// </summary>
public interface ICommandSource
{
    Task Command<T>(T command, CancellationToken token = default);

    Task Command<T>(T command, Func<PipeError, Exception> toException, CancellationToken token = default);
}

/// <summary>
/// Marks a request answered with <typeparamref name="R"/>.
/// </summary>
public interface IQueryRequest<R>
{
}

/// <summary>
/// How long a query waits for its posted-back answer.
/// </summary>
public readonly record struct QueryOptions(TimeSpan PostBackWait)
{
    public QueryOptions() : this(Factory.PipeStreamConfig.PostBackWaitTimeout)
    {
    }

    public bool IsDefault() => PostBackWait == default;
}

/// <summary>
/// Queries answered by posting the result back to the asking server.
/// </summary>
public interface IQuery
{
    bool TryRegisterDeferredContinuationOf<TRequest, TResult>();

    [Obsolete("use Query with 'toException' transformation")]
    Task<TResult?> Query<TRequest, TResult>(TRequest data, QueryOptions options = default, CancellationToken ct = default);

    Task<TResult?> Query<TRequest, TResult>(TRequest data, Func<PipeError, Exception> toException, QueryOptions options = default, CancellationToken ct = default);

    bool TryRegister<TRequest, TResult>(Func<TRequest, Task<TResult?>> handler, CancellationToken ct = default);

    void Unregister<TRequest, TResult>();
}
