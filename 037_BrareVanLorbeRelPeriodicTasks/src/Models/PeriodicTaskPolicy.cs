/*
 * Holds an optional period limit and a one-based per-period interval function.
 */
namespace BrareVan.LorbeRel.PeriodicTasks.Models;

public record PeriodicTaskPolicy(int? MaxPeriodsCount, Func<int, TimeSpan> IntervalProvider);
