/*
 * Runs the wrapped invoker on a SynchronizationContext obtained from the accessor. It bridges the
 * posted callback back to the caller through a TaskCompletionSource, so the returned task
 * completes or faults with the handler's outcome rather than completing as soon as Post returns.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.EventBus.Processing;

namespace BrareVan.Communication.EventBus.Handlers;

internal sealed partial class SynchronizationContextHandlerInvoker : IHandlerInvoker
{
    private readonly IHandlerInvoker _invoker;
    private readonly Func<SynchronizationContext> _synchronizationContextAccessor;
    private readonly ILogger<HandlerInvoker> _logger;

    public SynchronizationContextHandlerInvoker(IHandlerInvoker invoker,
        Func<SynchronizationContext> synchronizationContextAccessorAccessor,
        ILogger<HandlerInvoker> logger)
    {
        _invoker = invoker;
        _synchronizationContextAccessor = synchronizationContextAccessorAccessor;
        _logger = logger;
    }

    public Task Invoke(object handler, Type openGenericHandlerType, Message message, CancellationToken ct)
    {
        // RunContinuationsAsynchronously keeps the caller's continuation from running inline on
        // the context's thread when the result or exception is set.
        var synchronizationContextPosting =
            new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);

        // The accessor is called on every invocation rather than once. Post only queues the
        // callback, and the handler starts whenever the context runs it.
        _synchronizationContextAccessor().Post(async _ =>
        {
            try
            {
                // Because of ConfigureAwait(false), only the code before the first incomplete
                // await is sure to run on the posted context.
                await _invoker.Invoke(handler, openGenericHandlerType, message, ct).ConfigureAwait(false);
                synchronizationContextPosting.TrySetResult(null);
            }
            catch (Exception e)
            {
                LogError(e);
                // The error is logged here and also passed to the awaiting caller, which sees the
                // same exception.
                synchronizationContextPosting.TrySetException(e);
            }
        }, null);

        return synchronizationContextPosting.Task;
    }

    [LoggerMessage(Level = LogLevel.Error, Message = "Error")]
    private partial void LogError(Exception exception);
}
