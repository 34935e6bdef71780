using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess.Processing;
using BrareVan.Communication.InProcess.Resolving.Cache;
using BrareVan.Communication.InProcess.Utils;

namespace BrareVan.Communication.InProcess.Handlers;

/// <summary>
/// Invokes <see cref="IEventHandler{TEvent}"/>'s or <see cref="ICommandHandler{TCommand}"/>'s handle method using reflection
/// </summary>
internal sealed class HandlerInvoker : IHandlerInvoker
{
    private readonly ILogger<HandlerInvoker> _logger;

    public HandlerInvoker(ILogger<HandlerInvoker> logger) =>
        _logger = logger;

    /// <summary>
    /// Invoke handler's Handle method using reflection
    /// </summary>
    /// <param name="handler">Event or command handler</param>
    /// <param name="openGenericHandlerType">Open generic type of handler (<see cref="IEventHandler{TEvent}"/> or <see cref="ICommandHandler{TCommand}"/>)</param>
    /// <param name="message">Event or command as <see cref="Message"/></param>
    /// <param name="ct">Cancellation token</param>
    /// <returns></returns>
    /// <exception cref="InvalidOperationException"></exception>
    public async Task Invoke(object handler, Type openGenericHandlerType, Message message, CancellationToken ct)
    {
        // Timing covers delegate lookup and the entire awaited handler run.
        using var executionLogger = TimedExecutionLogger.Create(_logger, handler.GetType().Name);

        var handle = HandlerDelegateCache.Get(in message, openGenericHandlerType);

        // DynamicInvoke wraps exceptions thrown synchronously by Handle in
        // TargetInvocationException, while failures of the returned Task surface unwrapped on
        // await.
        var handleResult = handle.DynamicInvoke([handler, message.Event, ct]) as Task ??
               throw new InvalidOperationException($"Unexpected return type for handler {handler.GetType().Name} ");

        await handleResult.ConfigureAwait(false);
    }
}
