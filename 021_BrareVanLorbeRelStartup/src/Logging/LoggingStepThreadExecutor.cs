/*
 * Decorator that wraps each step in a logging scope holding the handler name and start time. It
 * writes Debug entries before and after the inner call, the second one with the elapsed
 * milliseconds. Both execution paths do the same work and differ only in which inner method they
 * await.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Startup.Executors;

namespace BrareVan.LorbeRel.Startup.Logging;

public class LoggingStepThreadExecutor : IStepThreadExecutor
{
    private readonly IStepThreadExecutor _decorated;
    private readonly ILogger<LoggingStepThreadExecutor> _logger;

    public LoggingStepThreadExecutor(IStepThreadExecutor decorated, ILogger<LoggingStepThreadExecutor> logger)
    {
        _decorated = decorated;
        _logger = logger;
    }

    public async Task ExecuteOnThreadPoolThread<T>(T step, Func<T, CancellationToken, Task> stepExecutionFunction, CancellationToken token)
    {
        // The scope is disposed when the method leaves, whether the step completes or throws.
        using var _ = BeginLoggingScope(step);
        _logger.LogDebug("Executing {StepType}.{StepName}", typeof(T).Name, step!.GetType().Name);
        var st = Stopwatch.StartNew();
        await _decorated.ExecuteOnThreadPoolThread(step, stepExecutionFunction, token).ConfigureAwait(false);
        st.Stop();
        // Not reached when the step throws, so a failed step has a start entry but no finish
        // entry.
        _logger.LogDebug("Finished {StepType}.{StepName}. Took {Ms}ms", typeof(T).Name, step.GetType().Name, st.ElapsedMilliseconds);
    }

    public async Task ExecuteOnDedicatedThread<T>(T step, Func<T, CancellationToken, Task> stepExecutionFunction, CancellationToken token)
    {
        using var _ = BeginLoggingScope(step);
        _logger.LogDebug("Executing {StepType}.{StepName}", typeof(T).Name, step!.GetType().Name);
        var st = Stopwatch.StartNew();
        await _decorated.ExecuteOnDedicatedThread(step, stepExecutionFunction, token).ConfigureAwait(false);
        st.Stop();
        _logger.LogDebug("Finished {StepType}.{StepName}. Took {Ms}ms", typeof(T).Name, step.GetType().Name, st.ElapsedMilliseconds);
    }

    private IDisposable BeginLoggingScope<T>(T step)
    {
        // The start time is taken when the scope opens, before the inner executor queues the step.
        var scopeInfo = new Dictionary<string, object>
        {
            ["StartupStep.Handler"] = step!.GetType().Name,
            ["StartupStep.HandlerStartTime"] = DateTimeOffset.UtcNow
        };

        return _logger.BeginScope(scopeInfo);
    }
}
