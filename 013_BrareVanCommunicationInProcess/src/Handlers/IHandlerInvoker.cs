using BrareVan.Communication.InProcess.Processing;

namespace BrareVan.Communication.InProcess.Handlers;

/// <summary>
/// Invokes the handler for the message.
/// </summary>
internal interface IHandlerInvoker
{
    /// <summary>
    /// Invokes the handler for the message.
    /// </summary>
    /// <param name="handler">handler</param>
    /// <param name="openGenericHandlerType">generic handler type</param>
    /// <param name="message">message</param>
    /// <param name="ct">cancellation token</param>
    Task Invoke(
        object handler,
        Type openGenericHandlerType,
        Message message,
        CancellationToken ct);
}
