/*
 * Invokes one handler for one message. It looks up a cached delegate for the event's type and the
 * open generic handler interface, calls it through reflection with the handler, the event and the
 * token, and awaits the Task it returns inside a timed logging scope.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.EventBus.Processing;
using BrareVan.Communication.EventBus.Resolving.Cache;
using BrareVan.Communication.EventBus.Utils;

namespace BrareVan.Communication.EventBus.Handlers;

internal sealed class HandlerInvoker : IHandlerInvoker
{
    private readonly ILogger<HandlerInvoker> _logger;

    public HandlerInvoker(ILogger<HandlerInvoker> logger)
    {
        _logger = logger;
    }

    public async Task Invoke(object handler, Type openGenericHandlerType, Message message, CancellationToken ct)
    {
        var executionLogger = TimedExecutionLogger.Create(_logger, handler.GetType().Name);

        // The await stays inside this using block, so executionLogger is disposed only after the
        // handler's task has finished.
        using (executionLogger)
        {
            // If the delegate returns something other than a Task, the cast yields null and this
            // throws. DynamicInvoke wraps exceptions the handler throws synchronously in
            // TargetInvocationException.
            var task = HandlerDelegateCache.Get(in message, openGenericHandlerType).DynamicInvoke(handler, message.Event, ct) as Task
                       ?? throw new InvalidOperationException("Unexpected return type for handler " + handler.GetType().Name + " ");

            await task.ConfigureAwait(false);
        }
    }
}
