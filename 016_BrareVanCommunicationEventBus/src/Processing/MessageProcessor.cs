/*
 * Processes one dequeued message. It opens a scoped service provider, resolves every registered
 * handler for the event's runtime type under the configured open generic handler interface, and
 * runs them all concurrently through the handler invoker chain. Errors from resolution or from any
 * handler are logged here and never reach the queue loop. The scope is disposed only after every
 * handler has finished.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.EventBus.Handlers;
using BrareVan.Communication.EventBus.Resolving;
using BrareVan.Communication.EventBus.Resolving.Cache;
using BrareVan.Communication.EventBus.Utils;

namespace BrareVan.Communication.EventBus.Processing;

internal partial class MessageProcessor : IMessageProcessor
{
    private readonly Type _openGenericHandlerType;
    private readonly IScopedServiceProviderFactory _scopedServiceProviderFactory;
    private readonly ILogger<MessageProcessor> _logger;
    private readonly IHandlerInvoker _handlerInvoker;

    public MessageProcessor(Type openGenericHandlerType,
        IHandlerInvoker handlerInvoker,
        IScopedServiceProviderFactory scopedServiceProviderFactory,
        ILogger<MessageProcessor> logger)
    {
        _openGenericHandlerType = openGenericHandlerType;
        _scopedServiceProviderFactory = scopedServiceProviderFactory;
        _logger = logger;
        _handlerInvoker = handlerInvoker;
    }

    public async Task Process(Message message, CancellationToken ct)
    {
        try
        {
            await ProcessInternal(message, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // Only the event type name goes into this error log; the correlation id is not
            // included.
            LogUnexpectedError(message.Event.GetType().Name, e);
        }
    }

    private async Task ProcessInternal(Message message, CancellationToken ct)
    {
        // Each message gets a fresh scope, so scoped handler dependencies live for one message.
        // await using disposes the scope after Task.WhenAll completes or faults.
        await using var provider = _scopedServiceProviderFactory.Create();

        var eventType = message.Event.GetType();
        // The event's runtime type, not any declared type, is combined with the open generic
        // handler type to pick the service type to resolve.
        var handlerTypeEnumerableType = TypeCache.GetHandlerType(eventType, _openGenericHandlerType);

        var handlers = provider
            .GetServices(handlerTypeEnumerableType)
            .ToArray();

        // With no handlers the message is dropped silently, and no timed log entry is written.
        if (handlers.Length == 0)
        {
            return;
        }

        using var timedExecutionLogger =
            TimedExecutionLogger.Create(_logger, eventType.Name);

        // All handlers start before any is awaited. WhenAll faults if any invoker faults, and that
        // fault ends up in the catch in Process.
        await Task.WhenAll(handlers
            .Select(handler => Invoke(handler, message, ct))
            .ToArray()).ConfigureAwait(false);
    }

    /// <summary>
    /// Null entries returned by the container are treated as already-completed work.
    /// </summary>
    private Task Invoke(object? handler, in Message message, in CancellationToken ct) =>
        handler is not null
            ? _handlerInvoker.Invoke(handler, _openGenericHandlerType, message, ct)
            : Task.CompletedTask;

    [LoggerMessage(Level = LogLevel.Error,
        Message = "Unexpected error while processing message '{message}'")]
    private partial void LogUnexpectedError(string message, Exception exception);
}
