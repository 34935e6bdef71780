/*
 * Decorator that times each step through the wrapped executor and logs a warning when the elapsed
 * time reaches the threshold configured for the step type. The stopwatch covers the whole inner
 * chain, including queuing. When the inner call throws, the exception leaves before the check, so
 * nothing is logged.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Startup.Executors;

namespace BrareVan.LorbeRel.Startup.Logging;

public class AbnormalTimeLoggingStepThreadExecutor : IStepThreadExecutor
{
    private readonly IStepThreadExecutor _decorated;
    private readonly StartupStepsOptions _options;
    private readonly ILogger<AbnormalTimeLoggingStepThreadExecutor> _logger;

    public AbnormalTimeLoggingStepThreadExecutor(
        IStepThreadExecutor decorated,
        StartupStepsOptions options,
        ILogger<AbnormalTimeLoggingStepThreadExecutor> logger)
    {
        _decorated = decorated;
        _options = options;
        _logger = logger;
    }

    public async Task ExecuteOnThreadPoolThread<T>(T step, Func<T, CancellationToken, Task> stepExecutionFunction, CancellationToken token)
    {
        var stopwatch = Stopwatch.StartNew();
        await _decorated.ExecuteOnThreadPoolThread(step, stepExecutionFunction, token).ConfigureAwait(false);
        stopwatch.Stop();
        LogIfTimeExceeded(step, stopwatch);
    }

    public async Task ExecuteOnDedicatedThread<T>(T step, Func<T, CancellationToken, Task> stepExecutionFunction, CancellationToken token)
    {
        var stopwatch = Stopwatch.StartNew();
        await _decorated.ExecuteOnDedicatedThread(step, stepExecutionFunction, token).ConfigureAwait(false);
        stopwatch.Stop();
        LogIfTimeExceeded(step, stopwatch);
    }

    private void LogIfTimeExceeded<T>(T step, Stopwatch stopwatch)
    {
        // The threshold is looked up by T, the step type the executor was built for, not by the
        // handler's concrete type, which appears only in the message.
        var threshold = _options.GetAbnormalTimeThreshold(typeof(T));
        // The comparison is inclusive: with the 500 ms default, a step taking exactly 500 ms is
        // reported, and one taking 499 ms is not.
        if (stopwatch.ElapsedMilliseconds >= threshold.TotalMilliseconds)
        {
            _logger.LogWarning("Execution of {Step}.{StepName} took longer than expected; Exact time {Time}ms",
                typeof(T).Name, step!.GetType().Name, stopwatch.ElapsedMilliseconds);
        }
    }
}
