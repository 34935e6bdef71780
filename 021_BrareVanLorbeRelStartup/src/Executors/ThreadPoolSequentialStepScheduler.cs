/*
 * Sequential-step scheduler that just queues the work on the thread pool with Task.Run, which
 * unwraps the inner task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Startup.Executors;

public class ThreadPoolSequentialStepScheduler : ISequentialStepScheduler
{
    public Task Run(Func<Task> action, CancellationToken token)
    {
        return Task.Run(action, token);
    }
}
