namespace BrareVan.Communication.InProcess;

/// <summary>
/// Represents the UI event handler.
/// Subscriber instances resolved from the DI container.
/// </summary>
/// <typeparam name="T">message</typeparam>
public interface IUiEventHandler<in T>
{
    /// <summary>
    /// Gets called when an event is published.
    /// </summary>
    /// <param name="message">event message</param>
    /// <param name="token">cancellation token</param>
    Task Handle(T message, CancellationToken token);
}
