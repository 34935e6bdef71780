using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;

namespace BrareVan.LorbeRel.PeriodicTasks.Controllers;

/// <summary>
/// Manages information about elapsed time <see cref="PersistedPeriodicTask"/>
/// </summary>
internal class PeriodicTasksTimeManager
{
    private readonly ITimesStorage _storage;
    private readonly ILogger<PeriodicTasksTimeManager> _logger;

    /// <summary>
    /// Creates new instance of <see cref="PeriodicTasksTimeManager"/> class.
    /// </summary>
    /// <param name="storage">Periodic task execution times storage.</param>
    /// <param name="logger">Logger instance.</param>
    public PeriodicTasksTimeManager(ITimesStorage storage, ILogger<PeriodicTasksTimeManager> logger)
    {
        _storage = storage;
        _logger = logger;
    }

    /// <summary>
    /// Checks whether time passed since last job execution
    /// </summary>
    /// <param name="timeId">Job identifier</param>
    /// <param name="period">Time to compare</param>
    /// <returns>
    /// <c>true</c> if more time passed since last invoke that <paramref name="period"/> otherwise <c>false</c>.
    /// </returns>
    public bool TimePassed(in Guid timeId, in TimeSpan period)
    {
        // A job with no recorded time is due at once, for example on the first run or after the
        // times file failed to load.
        if (!_storage.GetPeriodicTasksTimes().TryGetValue(timeId, out var lastTime))
        {
            _logger.LogDebug(
                "Time manager returning {TimeId} can be executed [not contains]. Job interval: {TotalMinutes}",
                timeId,
                period.TotalMinutes);
            return true;
        }

        // Times are in UTC, so clock zone changes do not shift the due time. Example: last run
        // 10:00, period 1h, due when now is after 11:00.
        var triggerTime = lastTime.Add(period);
        // The comparison is strict, so a run exactly at the due time waits until the next check.
        bool canBeExecuted = triggerTime < DateTime.UtcNow;
        _logger.LogDebug(
            "Time manager returning {TimeId} can be executed {CanBeExecuted}. Job interval: {TotalMinutes} Last time: {LastTime} Trigger time: {DueDate} Now: {Now}",
            timeId,
            canBeExecuted,
            period.TotalMinutes,
            lastTime,
            triggerTime,
            DateTime.UtcNow);
        return canBeExecuted;
    }

    /// <summary>
    /// Updates job with last execution time
    /// </summary>
    /// <param name="timeId">Job identifier</param>
    public void RefreshTime(Guid timeId)
    {
        // This is also used by Reset, so resetting counts as a run for scheduling.
        _storage.UpdateTime(timeId, DateTime.UtcNow);
    }
}
