namespace BrareVan.Communication.InProcess;

/// <summary>
/// Initializes the message based communication.
/// </summary>
public interface IEventBusInitializer : IDisposable
{
    /// <summary>
    /// Starts the event bus initialization process.
    /// </summary>
    /// <param name="ct">A <see cref="CancellationToken"/> to observe while waiting for the task to complete.</param>
    void Start(in CancellationToken ct);
}
