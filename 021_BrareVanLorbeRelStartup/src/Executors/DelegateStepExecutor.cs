/*
 * Adapts a caller-supplied delegate into the step executor pipeline, in one variant without an
 * argument and one that passes a per-run argument. The base class plans and schedules the
 * handlers, and each handler then reaches ExecuteStep, which just invokes the stored delegate with
 * that handler, the argument if any, and the token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Startup.Executors;

internal sealed class DelegateStepExecutor<TStep> : StepExecutor<TStep>, IStepExecutor<TStep>
    where TStep : class
{
    /// <summary>
    /// Invoked once per handler per run, and the task it returns is what the thread executor
    /// awaits.
    /// </summary>
    private readonly Func<TStep, CancellationToken, Task> _stepExecutionFunction;

    public DelegateStepExecutor(
        IEnumerable<TStep> handlers,
        IStepThreadExecutor stepThreadExecutor,
        ILogger<DelegateStepExecutor<TStep>> logger,
        Func<TStep, CancellationToken, Task> stepExecutionFunction)
        : base(handlers, stepThreadExecutor, logger)
    {
        _stepExecutionFunction = stepExecutionFunction;
    }

    protected override Task ExecuteStep(TStep step, CancellationToken token)
    {
        return _stepExecutionFunction(step, token);
    }
}


internal sealed class DelegateStepExecutor<TStep, TArg> : StepExecutor<TStep, TArg>, IStepExecutor<TStep, TArg>
    where TStep : class
{
    private readonly Func<TStep, TArg, CancellationToken, Task> _stepExecutionFunction;

    public DelegateStepExecutor(
        IEnumerable<TStep> handlers,
        IStepThreadExecutor stepThreadExecutor,
        ILogger<DelegateStepExecutor<TStep, TArg>> logger,
        Func<TStep, TArg, CancellationToken, Task> stepExecutionFunction)
        : base(handlers, stepThreadExecutor, logger)
    {
        _stepExecutionFunction = stepExecutionFunction;
    }

    /// <summary>
    /// The argument is the value given to Execute, captured for the whole run, so every handler
    /// receives the same one.
    /// </summary>
    protected override Task ExecuteStep(TStep step, TArg arg, CancellationToken token)
    {
        return _stepExecutionFunction(step, arg, token);
    }
}
