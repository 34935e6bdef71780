/*
 * Contract for splitting a step type's handlers into a sequential list and a concurrent list.
 */
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Startup.Ordering;

public interface IStepExecutionPlanner
{
    StepExecutionPlan<T> CreatePlan<T>(IEnumerable<T> handlers) where T : class;
}
