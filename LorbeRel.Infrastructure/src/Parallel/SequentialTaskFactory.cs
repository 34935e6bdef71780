namespace LorbeRel.Infrastructure.Parallel;

/// <summary>Starts tasks that run one at a time, in the order they were queued.</summary>
public class SequentialTaskFactory() : TaskFactory(new ConcurrentExclusiveSchedulerPair().ExclusiveScheduler);
