namespace BrareVan.LorbeRel.PeriodicTasks.Interfaces;

/// <summary>
/// Timer that drives a periodic task.
/// </summary>
public interface ITimer : IDisposable
{
    event EventHandler? Tick;

    TimeSpan Interval { get; set; }

    bool IsRunning { get; }

    void Start();

    void Stop();
}
