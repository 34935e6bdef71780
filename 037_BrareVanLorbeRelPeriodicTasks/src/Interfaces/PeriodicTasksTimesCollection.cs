using System.Collections.Concurrent;

namespace BrareVan.LorbeRel.PeriodicTasks.Interfaces;

/// <summary>
/// Maps a job id to the UTC time of its last run. It is the shape read from and written to the
/// times file.
/// </summary>
internal class PeriodicTasksTimesCollection : ConcurrentDictionary<Guid, DateTime>
{
    /// <summary>
    /// Initializes an instance of <see cref="PeriodicTasksTimesCollection"/> class.
    /// </summary>
    public PeriodicTasksTimesCollection()
    { }

    /// <summary>
    /// Initializes an instance of <see cref="PeriodicTasksTimesCollection"/> class.
    /// </summary>
    /// <param name="times">Job elapsed times collection</param>
    public PeriodicTasksTimesCollection(IDictionary<Guid, DateTime> times)
    {
        // TryAdd keeps the first value for a key, but the keys of a source dictionary are already
        // unique, so every entry is copied.
        foreach (KeyValuePair<Guid, DateTime> time in times)
        {
            TryAdd(time.Key, time.Value);
        }
    }
}
