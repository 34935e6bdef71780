namespace BrareVan.Communication.InProcess;

/// <summary>
/// Represents the event handler for subscribed types.
/// </summary>
/// <typeparam name="T">E.g. interface or class that is subscribed</typeparam>
public interface ISubscribedEventHandler<in T> where T : class
{
    /// <summary>
    /// Gets called when an event is published.
    /// </summary>
    /// <param name="notification">event message</param>
    /// <param name="cancellationToken">cancellation token</param>
    Task Handle(T notification, CancellationToken cancellationToken);
}
