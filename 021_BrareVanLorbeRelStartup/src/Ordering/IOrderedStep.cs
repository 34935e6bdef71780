/*
 * Marks a step for ordered, one-at-a-time execution, ranked by its Weight.
 */
namespace BrareVan.LorbeRel.Startup.Ordering;

public interface IOrderedStep
{
    int Weight { get; }
}
