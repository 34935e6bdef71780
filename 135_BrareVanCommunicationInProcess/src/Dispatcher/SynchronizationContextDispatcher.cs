/*
 * Runs callbacks on a synchronization context obtained from a factory on every call. It falls back
 * to running them inline when there is no factory or the factory returns null.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess.Dispatcher
{
    internal class SynchronizationContextDispatcher : IDispatcher
    {
        private readonly Func<SynchronizationContext?>? _context;
        private readonly ILogger<SynchronizationContextDispatcher> _logger;

        public SynchronizationContextDispatcher(
            Func<SynchronizationContext?>? context,
            ILogger<SynchronizationContextDispatcher> logger)
        {
            _context = context;
            _logger = logger;
        }

        public Task InvokeAsync(Func<Task> callback)
        {
            SynchronizationContext? context = _context?.Invoke();

            if (context == null)
            {
                // On this path, exceptions from callback reach the caller directly and are not
                // logged.
                return callback();
            }

            // RunContinuationsAsynchronously keeps code that awaits the returned task from running
            // inside TrySetResult within the posted callback.
            var synchronizationContextPosting = new TaskCompletionSource<object?>(
                TaskCreationOptions.RunContinuationsAsynchronously);
            // Post does not wait, so the completion source carries the callback's outcome back to
            // the caller. Exceptions, including ones callback throws synchronously, are logged and
            // fault the returned task.
            context.Post(async _ =>
            {
                try
                {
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
}
