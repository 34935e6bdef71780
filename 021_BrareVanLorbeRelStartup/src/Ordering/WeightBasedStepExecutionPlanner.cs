/*
 * Planner that puts IOrderedStep handlers in the sequential list by descending weight and leaves
 * all other handlers concurrent, in registration order.
 */
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.LorbeRel.Startup.Ordering;

public sealed class WeightBasedStepExecutionPlanner : IStepExecutionPlanner
{
    public static WeightBasedStepExecutionPlanner Instance { get; } = new();

    public StepExecutionPlan<T> CreatePlan<T>(IEnumerable<T> handlers) where T : class
    {
        var weighted = new SortedList<int, T>();
        var unweighted = new List<T>();

        foreach (var h in handlers)
        {
            if (h is IOrderedStep ordered)
            {
                // SortedList.Add throws ArgumentException when two ordered handlers share the same
                // weight.
                weighted.Add(ordered.Weight, h);
                continue;
            }
            unweighted.Add(h);
        }

        // For example, weights 1, 5 and 3 sort to 1, 3, 5 and run as 5, 3, 1.
        var sequential = weighted.Values.Reverse().ToList(); // higher first
        return new StepExecutionPlan<T>(sequential, unweighted);
    }
}
