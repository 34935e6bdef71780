namespace BrareVan.Communication.InProcess;

/// <summary>
/// Represents the UI event handler for subscribed types.
/// </summary>
/// <typeparam name="T">e.g. interface or class that is subscribed</typeparam>
public interface ISubscribedUiEventHandler<in T> where T : class
{
    /// <summary>
    /// Gets called when an event is published.
    /// </summary>
    /// <param name="notification">event message</param>
    /// <param name="cancellationToken">cancellation token</param>
    Task Handle(T notification, CancellationToken cancellationToken);
}
