using BrareVan.LorbeRel.PeriodicTasks.Enums;
using BrareVan.LorbeRel.PeriodicTasks.Models;

namespace BrareVan.LorbeRel.PeriodicTasks.Interfaces;

/// <summary>
/// A task that runs an action at an interval.
/// </summary>
public interface IPeriodicTask : IDisposable
{
    bool IsRunning { get; }

    TimeSpan InitialInterval { get; }

    void Start(Func<CancellationToken, Task> action, bool startImmediately = false);

    void Start(Func<PeriodicTaskTriggeredEventArgs, CancellationToken, Task> action, bool startImmediately = false);

    void Stop();

    void SetInterval(TimeSpan interval);

    void Reset();

    void RunNow();
}

/// <summary>
/// A periodic task that can be paused for a while.
/// </summary>
public interface IPeriodicTaskWithPause : IPeriodicTask
{
    void PauseFor(TimeSpan timeSpan);

    void Continue();
}

/// <summary>
/// Creates periodic tasks.
/// </summary>
public interface IPeriodicTaskFactory
{
    IPeriodicTask Create(TimeSpan interval);

    IPeriodicTask Create(PeriodicTaskPolicy policy);

    IPeriodicTask CreateOneTime(TimeSpan interval);

    IPeriodicTaskWithPause CreateWithPause(TimeSpan interval);

    IPeriodicTask CreatePersistedPeriodicTask(Guid jobId, IPeriodicTask periodicTask, TimeSpan interval);
}

/// <summary>
/// Keeps the last-run times of persisted periodic tasks.
/// </summary>
public interface ITimesStorage
{
    IDictionary<Guid, DateTime> GetPeriodicTasksTimes();

    void UpdateTime(Guid timeId, DateTime time);
}

[System.Text.Json.Serialization.JsonSerializable(typeof(PeriodicTasksTimesCollection))]
internal partial class SourceGenerationContext : System.Text.Json.Serialization.JsonSerializerContext
{
}
