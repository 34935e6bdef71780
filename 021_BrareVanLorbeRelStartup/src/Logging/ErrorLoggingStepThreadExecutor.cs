/*
 * Decorator that logs any exception from a step, named by the handler's concrete type, and then
 * rethrows it so the caller still sees the failure.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Startup.Executors;

namespace BrareVan.LorbeRel.Startup.Logging;

public class ErrorLoggingStepThreadExecutor : IStepThreadExecutor
{
    private readonly IStepThreadExecutor _decorated;
    private readonly ILogger<ErrorLoggingStepThreadExecutor> _logger;

    public ErrorLoggingStepThreadExecutor(IStepThreadExecutor decorated, ILogger<ErrorLoggingStepThreadExecutor> logger)
    {
        _decorated = decorated;
        _logger = logger;
    }

    public async Task ExecuteOnThreadPoolThread<T>(T step, Func<T, CancellationToken, Task> stepExecutionFunction, CancellationToken token)
    {
        try
        {
            await _decorated.ExecuteOnThreadPoolThread(step, stepExecutionFunction, token).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // The catch also takes OperationCanceledException, so a cancelled step gets an error
            // entry as well; the null-conditional keeps the log call from throwing on a null step.
            _logger.LogError(e, "Error while executing {Step}", step?.GetType().Name);
            // A bare throw keeps the original stack trace, and rethrowing is what makes the step
            // executor stop instead of going on to later steps.
            throw;
        }
    }

    public async Task ExecuteOnDedicatedThread<T>(T step, Func<T, CancellationToken, Task> stepExecutionFunction, CancellationToken token)
    {
        try
        {
            await _decorated.ExecuteOnDedicatedThread(step, stepExecutionFunction, token).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error while executing {Step}", step?.GetType().Name);
            throw;
        }
    }
}
