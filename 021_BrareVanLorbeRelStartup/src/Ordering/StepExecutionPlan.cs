/*
 * Result of planning: the sequential steps, awaited one by one in list order, and the concurrent
 * steps, which are started together afterwards.
 */
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Startup.Ordering;

public sealed class StepExecutionPlan<T> where T : class
{
    public StepExecutionPlan(IReadOnlyList<T> sequentialSteps, IReadOnlyList<T> concurrentSteps)
    {
        SequentialSteps = sequentialSteps;
        ConcurrentSteps = concurrentSteps;
    }

    public IReadOnlyList<T> SequentialSteps { get; }
    public IReadOnlyList<T> ConcurrentSteps { get; }
}
