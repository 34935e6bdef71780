/*
 * Contract for running a sequential step's asynchronous work under a chosen scheduling policy.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Startup.Executors;

public interface ISequentialStepScheduler
{
    Task Run(Func<Task> action, CancellationToken token);
}
