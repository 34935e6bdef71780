/*
 * Runs every registered handler of a step type. A planner splits the handlers into an ordered
 * sequential list and an unordered concurrent list. The sequential ones are awaited one at a time
 * through the thread executor's dedicated-thread path, and only then are the concurrent ones
 * started together on the thread pool path. The two subclasses expose Execute with or without an
 * argument, and each hands the base a function that calls its abstract ExecuteStep.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Startup.Ordering;

namespace BrareVan.LorbeRel.Startup.Executors;

public abstract class BaseStepExecutor<T> where T : class
{
    private readonly IEnumerable<T> _handlers;
    private readonly IStepThreadExecutor _stepThreadExecutor;
    private readonly IStepExecutionPlanner _stepExecutionPlanner;
    private readonly ILogger _logger;

    /// <summary>
    /// Uses the shared weight-based planner, which every subclass constructor shown here reaches.
    /// </summary>
    protected BaseStepExecutor(IEnumerable<T> handlers, IStepThreadExecutor stepThreadExecutor, ILogger logger)
        : this(handlers, stepThreadExecutor, WeightBasedStepExecutionPlanner.Instance, logger) { }

    protected BaseStepExecutor(IEnumerable<T> handlers, IStepThreadExecutor stepThreadExecutor,
        IStepExecutionPlanner stepExecutionPlanner, ILogger logger)
    {
        _handlers = handlers;
        _stepThreadExecutor = stepThreadExecutor;
        _stepExecutionPlanner = stepExecutionPlanner;
        _logger = logger;
    }

    protected async Task Execute(Func<T, CancellationToken, Task> stepExecutionFunction, CancellationToken token)
    {
        // The scope with a fresh execution id is opened only when Debug logging is enabled;
        // otherwise the using holds null, which C# allows.
        using var loggingScope = _logger.IsEnabled(LogLevel.Debug)
            ? _logger.BeginScope(new Dictionary<string, object>
            {
                ["StartupStep.ExecutionId"] = Guid.NewGuid().ToString(),
                ["StartupStep.Type"] = typeof(T).Name,
                ["StartupStep.StartTime"] = DateTimeOffset.UtcNow
            })
            : null;

        // The plan is built on each call, so the handler sequence is enumerated again on every
        // run.
        var plan = _stepExecutionPlanner.CreatePlan(_handlers);
        token.ThrowIfCancellationRequested();
        foreach (var h in plan.SequentialSteps)
        {
            // A failure here ends the loop, so later sequential steps and all concurrent steps are
            // skipped.
            await _stepThreadExecutor.ExecuteOnDedicatedThread(h, stepExecutionFunction, token).ConfigureAwait(false);
            token.ThrowIfCancellationRequested();
        }
        
        // WhenAll waits for every concurrent step; if several fail, awaiting it rethrows only the
        // first exception.
        await Task.WhenAll(plan.ConcurrentSteps
            .Select(handler => _stepThreadExecutor.ExecuteOnThreadPoolThread(handler, stepExecutionFunction, token)))
            .ConfigureAwait(false);
    }
}

public abstract class StepExecutor<T> : BaseStepExecutor<T> where T : class
{
    protected abstract Task ExecuteStep(T step, CancellationToken token);

    protected StepExecutor(IEnumerable<T> handlers, IStepThreadExecutor stepThreadExecutor, ILogger logger)
        : base(handlers, stepThreadExecutor, logger)
    {
    }

    public Task Execute(CancellationToken token = default)
    {
        return Execute(ExecuteStep, token);
    }
}

public abstract class StepExecutor<T, TArg> : BaseStepExecutor<T> where T : class
{
    protected abstract Task ExecuteStep(T step, TArg arg, CancellationToken token);

    protected StepExecutor(IEnumerable<T> handlers, IStepThreadExecutor stepThreadExecutor, ILogger logger)
        : base(handlers, stepThreadExecutor, logger)
    {
    }

    public Task Execute(TArg argument, CancellationToken token = default)
    {
        // The lambda captures argument, so every handler in this run gets the same value.
        return Execute((step, ct) => ExecuteStep(step, argument, ct), token);
    }
}
