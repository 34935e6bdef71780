namespace BrareVan.Communication.InProcess;

/// <summary>
/// Represents the event handler.
/// Resolved from the DI container.
/// </summary>
/// <typeparam name="T">event type</typeparam>
public interface IEventHandler<in T>
{
    /// <summary>
    /// Gets called when an event is published.
    /// </summary>
    /// <param name="message">event message</param>
    /// <param name="token">cancellation token</param>
    Task Handle(T message, CancellationToken token);
}
