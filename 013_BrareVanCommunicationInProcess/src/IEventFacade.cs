namespace BrareVan.Communication.InProcess;

/// <summary>
/// Message based communication. Allows to publish messages and subscribe to them.
/// </summary>
public interface IEventFacade
{
    /// <summary>
    /// Publishes a message.
    /// </summary>
    /// <param name="message">event</param>
    /// <param name="options">publish options like blocking execution</param>
    /// <param name="ct">cancellation token</param>
    /// <typeparam name="T">event type</typeparam>
    Task Publish<T>(T message, PublishOptions options, CancellationToken ct);

    /// <summary>
    /// Publishes a message.
    /// </summary>
    /// <param name="message">event</param>
    /// <param name="ct">cancellation token</param>
    /// <typeparam name="T">event type</typeparam>
    Task Publish<T>(T message, CancellationToken ct);

    /// <summary>
    /// Publishes a message.
    /// </summary>
    /// <param name="message">event</param>
    /// <typeparam name="T">event type</typeparam>
    Task Publish<T>(T message);

    /// <inheritdoc cref="Publish{T}(T, PublishOptions, System.Threading.CancellationToken)" />
    [Obsolete("Use Publish<T>(T message, PublishOptions options, CancellationToken ct)")]
    Task PublishAsync<T>(T @event, CancellationToken token = default);

    /// <inheritdoc cref="Publish{T}(T, PublishOptions, System.Threading.CancellationToken)" />
    [Obsolete(
        "Use Publish<T>(T message, PublishOptions options, CancellationToken ct). Discarding task is not needed, since Publish only enqueues the event for processing, but does not wait until handler has even begun.")]
    void PublishAndForget<T>(T @event, CancellationToken token = default);

    /// <summary>
    /// Subscribes a handler for a message.
    /// </summary>
    /// <param name="handler">handler</param>
    /// <param name="options"><see cref="SubscriberOptions"/></param>
    /// <typeparam name="T">event type</typeparam>
    void Subscribe<T>(Func<T, CancellationToken, Task> handler, SubscriberOptions options);

    /// <summary>
    /// Unsubscribes a handler for a message.
    /// </summary>
    /// <param name="handler">handler</param>
    /// <typeparam name="T">event type</typeparam>
    void Unsubscribe<T>(Func<T, CancellationToken, Task> handler);
}
