/*
 * Decorator that calls LoggingTraceIdContext.ForceSet on the calling thread before handing the
 * step to the wrapped executor, in both execution paths. Because the call happens before the step
 * is scheduled, it runs in the step loop's context rather than inside the step itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Infrastructure.Logging.Extensions.Tracing;

namespace BrareVan.LorbeRel.Startup.Executors;

public class TraceStepThreadExecutor : IStepThreadExecutor
{
    private readonly IStepThreadExecutor _decorated;

    public TraceStepThreadExecutor(IStepThreadExecutor decorated)
    {
        _decorated = decorated;
    }

    public Task ExecuteOnThreadPoolThread<T>(T step, Func<T, CancellationToken, Task> stepExecutionFunction, CancellationToken token)
    {
        LoggingTraceIdContext.ForceSet();
        return _decorated.ExecuteOnThreadPoolThread(step, stepExecutionFunction, token);
    }

    public Task ExecuteOnDedicatedThread<T>(T step, Func<T, CancellationToken, Task> stepExecutionFunction, CancellationToken token)
    {
        LoggingTraceIdContext.ForceSet();
        return _decorated.ExecuteOnDedicatedThread(step, stepExecutionFunction, token);
    }
}
