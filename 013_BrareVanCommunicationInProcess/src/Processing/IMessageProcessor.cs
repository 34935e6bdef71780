namespace BrareVan.Communication.InProcess.Processing;

/// <summary>
/// Processes the messages.
/// </summary>
internal interface IMessageProcessor
{
    /// <summary>
    /// Processes the message.
    /// </summary>
    /// <param name="message">message</param>
    /// <param name="ct">cancellation token</param>
    Task Process(Message message, CancellationToken ct);
}
