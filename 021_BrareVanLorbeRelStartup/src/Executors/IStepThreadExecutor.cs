/*
 * Contract for running one step: ordered steps go through the dedicated-thread method one at a
 * time, and unordered steps go through the thread pool method.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Startup.Executors;

public interface IStepThreadExecutor
{
    Task ExecuteOnThreadPoolThread<T>(T step, Func<T, CancellationToken, Task> stepExecutionFunction, CancellationToken token);
    Task ExecuteOnDedicatedThread<T>(T step, Func<T, CancellationToken, Task> stepExecutionFunction, CancellationToken token);
}
