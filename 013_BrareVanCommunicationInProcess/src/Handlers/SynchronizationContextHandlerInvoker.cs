/*
 * Runs the wrapped invoker on a SynchronizationContext obtained from the accessor, and returns a
 * task that mirrors the outcome of that posted work. The returned task completes when the posted
 * callback finishes. If the inner invoker throws, the error is logged first and the task then
 * faults with the same exception.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess.Processing;

namespace BrareVan.Communication.InProcess.Handlers;

/// <summary>
/// Verion of handler invoker supporting <see cref="SynchronizationContext"/>
/// </summary>
internal sealed partial class SynchronizationContextHandlerInvoker : IHandlerInvoker
{
    private readonly IHandlerInvoker _invoker;
    private readonly Func<SynchronizationContext> _synchronizationContextAccessor;
    private readonly ILogger<SynchronizationContextHandlerInvoker> _logger;

    public SynchronizationContextHandlerInvoker(
        IHandlerInvoker invoker,
        Func<SynchronizationContext> synchronizationContextAccessorAccessor,
        ILogger<SynchronizationContextHandlerInvoker> logger)
    {
        _invoker = invoker;
        _synchronizationContextAccessor = synchronizationContextAccessorAccessor;
        _logger = logger;
    }

    public Task Invoke(object handler, Type openGenericHandlerType, Message message, CancellationToken ct)
    {
        // RunContinuationsAsynchronously keeps code awaiting the returned task from running inline
        // inside the posted callback when the result is set.
        var synchronizationContextPosting = new TaskCompletionSource<object?>(TaskCreationOptions.RunContinuationsAsynchronously);

        // The accessor is called on each invocation, so each message uses whatever context it
        // returns at that moment.
        _synchronizationContextAccessor().Post(async void (_) =>
        {
            try
            {
                await _invoker.Invoke(handler, openGenericHandlerType, message, ct).ConfigureAwait(false);
                synchronizationContextPosting.TrySetResult(null);
            }
            catch (Exception ex)
            {
                LogError(ex);
                synchronizationContextPosting.TrySetException(ex);
            }
        }, null);

        return synchronizationContextPosting.Task;
    }

    [LoggerMessage(LogLevel.Error, "Error", SkipEnabledCheck = true)]
    private partial void LogError(Exception exception);
}
