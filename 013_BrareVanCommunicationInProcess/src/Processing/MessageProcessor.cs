/*
 * Dispatches one message to every handler registered for its event type. For each message it
 * creates a fresh scoped service provider and closes the open generic handler type over the
 * event's runtime type. It then resolves all matching handlers, runs them concurrently through the
 * handler invoker, and disposes the scope afterwards. Any exception is caught and logged, so the
 * task returned by Process does not fault from processing errors.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess.Handlers;
using BrareVan.Communication.InProcess.Resolving;
using BrareVan.Communication.InProcess.Resolving.Cache;
using BrareVan.Communication.InProcess.Utils;

namespace BrareVan.Communication.InProcess.Processing;

/// <summary>
/// Resolves event from <see cref="Message"/> and invokes apropriate event/command handler
/// </summary>
internal partial class MessageProcessor : IMessageProcessor
{
    private readonly Type _openGenericHandlerType;
    private readonly IScopedServiceProviderFactory _scopedServiceProviderFactory;
    private readonly ILogger<MessageProcessor> _logger;
    private readonly IHandlerInvoker _handlerInvoker;

    public MessageProcessor(
        Type openGenericHandlerType,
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
        catch (Exception ex)
        {
            LogUnexpectedError(message.Event.GetType().Name, ex);
        }
    }

    private async Task ProcessInternal(Message message, CancellationToken ct)
    {
        var serviceProvider = _scopedServiceProviderFactory.Create();

        try
        {
            var eventType = message.Event.GetType();

            // For example, an OrderCreated event with an open type of IEventHandler<> resolves
            // IEventHandler<OrderCreated>.
            var handlerType = TypeCache.GetHandlerType(eventType, _openGenericHandlerType);

            var handlers = serviceProvider.GetServices(handlerType).ToArray();

            // Having no registered handlers is not an error: the message is dropped without
            // logging, and the scope is still disposed in finally.
            if (handlers.Length == 0)
            {
                return;
            }

            using var timedExecutionLogger = TimedExecutionLogger.Create(_logger, eventType.Name);
            // Handlers start together and WhenAll waits for all of them; the timing log covers
            // this whole fan-out, and a faulted handler surfaces here as the first exception.
            await Task.WhenAll(handlers.Select(handler => Invoke(handler, in message, in ct)))
                .ConfigureAwait(false);
        }
        finally
        {
            if (serviceProvider != null)
            {
                await serviceProvider.DisposeAsync();
            }
        }
    }

    private Task Invoke(object? handler, in Message message, in CancellationToken ct)
    {
        // The resolved sequence is typed as nullable, so null entries are skipped with an already
        // completed task.
        if (handler == null)
        {
            return Task.CompletedTask;
        }

        return _handlerInvoker.Invoke(handler, _openGenericHandlerType, message, ct);
    }

    [LoggerMessage(LogLevel.Error, "Unexpected error while processing message '{message}'", SkipEnabledCheck = true)]
    private partial void LogUnexpectedError(string message, Exception exception);
}
