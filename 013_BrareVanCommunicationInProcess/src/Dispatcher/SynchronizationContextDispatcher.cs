/*
 * Runs a callback on the synchronization context supplied at call time and returns a task that
 * completes when the callback does. With no context the callback just runs inline on the caller.
 */
namespace BrareVan.Communication.InProcess.Dispatcher;

using Microsoft.Extensions.Logging;

internal class SynchronizationContextDispatcher : IDispatcher
{
    /// <summary>
    /// Called on every InvokeAsync, so the context can change over time.
    /// </summary>
    private readonly Func<SynchronizationContext?> _context;
    private readonly ILogger<SynchronizationContextDispatcher> _logger;

    public SynchronizationContextDispatcher(Func<SynchronizationContext?> context,
        ILogger<SynchronizationContextDispatcher> logger)
    {
        _context = context;
        _logger = logger;
    }

    public Task InvokeAsync(Func<Task> callback)
    {
        var ctx = _context?.Invoke();
        if (ctx is null)
        {
            return callback();
        }

        // Continuations of the returned task run asynchronously, so awaiters are not run inline by
        // TrySetResult on the context's thread.
        var synchronizationContextPosting = new
            TaskCompletionSource<object?>(TaskCreationOptions.RunContinuationsAsynchronously);

        // Post is fire-and-forget; the task source carries the callback's outcome back to the
        // caller.
        ctx.Post(async _ =>
        {
            try
            {
                // The callback starts on the context; ConfigureAwait(false) only affects where the
                // result is set.
                await callback().ConfigureAwait(false);
                synchronizationContextPosting.TrySetResult(null);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error");
                synchronizationContextPosting.TrySetException(e);
            }
        }, null);

        return synchronizationContextPosting.Task;
    }
}
