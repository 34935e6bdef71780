/*
 * Default step runner. Pool steps go through Task.Run, while sequential steps are handed to the
 * injected scheduler, which decides where they actually run. Each method checks the token first,
 * so a cancelled run fails before any work is queued.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Startup.Executors;

public class StepThreadExecutor : IStepThreadExecutor
{
    private readonly ISequentialStepScheduler _sequentialStepScheduler;

    public StepThreadExecutor(ISequentialStepScheduler sequentialStepScheduler)
    {
        _sequentialStepScheduler = sequentialStepScheduler;
    }

    public async Task ExecuteOnThreadPoolThread<T>(T step, Func<T, CancellationToken, Task> stepExecutionFunction, CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        // Passing the token to Task.Run also cancels the task if cancellation arrives before the
        // delegate starts.
        await Task.Run(() => stepExecutionFunction(step, token), token).ConfigureAwait(false);
    }

    public async Task ExecuteOnDedicatedThread<T>(T step, Func<T, CancellationToken, Task> stepExecutionFunction, CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        await _sequentialStepScheduler
            .Run(() => stepExecutionFunction(step, token), token)
            .ConfigureAwait(false);
    }
}
