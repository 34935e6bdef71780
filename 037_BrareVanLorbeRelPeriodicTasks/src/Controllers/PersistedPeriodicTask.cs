using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions.Tracing;
using BrareVan.LorbeRel.PeriodicTasks.Enums;

namespace BrareVan.LorbeRel.PeriodicTasks.Controllers;

/// <summary>
/// Represents periodic task with persisted elapsed time between invokes.
/// </summary>
internal class PersistedPeriodicTask : IPeriodicTask
{
    private static readonly TimeSpan _minimumTaskIntervalForLogging = TimeSpan.FromMinutes(10);
    private Func<CancellationToken, Task>? _wrappedAction;
    private readonly IPeriodicTask _periodicTask;
    private readonly PeriodicTasksTimeManager _timeManager;
    private readonly ILogger _logger;
    private readonly Guid _jobId;
    private TimeSpan _interval;


    /// <summary>
    /// Initializes an instance of <see cref="PersistedPeriodicTask"/> class.
    /// </summary>
    /// <param name="jobId">Job id</param>
    /// <param name="periodicTask">Task instance.</param>
    /// <param name="interval">Task execution interval.</param>
    /// <param name="timeManager">Elapsed time manager instance.</param>
    /// <param name="logger">Logger instance.</param>
    public PersistedPeriodicTask(in Guid jobId, IPeriodicTask periodicTask, in TimeSpan interval, PeriodicTasksTimeManager timeManager, ILogger logger)
    {
        _jobId = jobId;
        _periodicTask = periodicTask;
        _timeManager = timeManager;
        _logger = logger;
        _interval = interval;
    }

    /// <inheritdoc/>
    public bool IsRunning => _periodicTask.IsRunning;

    /// <inheritdoc/>
    public TimeSpan InitialInterval => _interval;

    /// <inheritdoc/>
    public void SetInterval(TimeSpan interval)
    {
        _interval = interval;
    }

    /// <inheritdoc/>
    public void Reset()
    {
        _timeManager.RefreshTime(_jobId);
    }

    /// <summary>
    /// Starts periodic task instance and ticks inner periodic task.
    /// </summary>
    /// <param name="action">Task to perform in the job.</param>
    /// <param name="startImmediately">Whether to run task instantly and not wait for the first tick to execute the task.</param>
    public void Start(Func<CancellationToken, Task> action, bool startImmediately = true)
    {
        _wrappedAction = action;
        Start((_, ct) => action(ct), startImmediately);
    }

    public void Start(
        Func<PeriodicTaskTriggeredEventArgs, CancellationToken, Task> action,
        bool startImmediately = true)
    {
        // Without an immediate start, the current time is recorded as the last run, so the first
        // run waits a full interval.
        if (!startImmediately)
        {
            Reset();
        }

        // The inner task is started with the same startImmediately. An immediate start runs the job
        // at once if it is already due, or if no time was recorded; later ticks check again.
        _periodicTask.Start(async (eventArgs, stoppingToken) =>
        {
            LoggingTraceIdContext.ForceSet();

            _logger.LogDebug("Checking if persisted {JobId} can be executed. Job interval: {TotalMinutes}", _jobId, _interval.TotalMinutes);

            // Ticks before the persisted interval has elapsed do nothing. This also applies to
            // RunNow, so a manual trigger is ignored until the job is due.
            if (!_timeManager.TimePassed(_jobId, _interval))
            {
                return;
            }

            Delegate logTarget = _wrappedAction is not null ? _wrappedAction : action;
            LogTarget(logTarget);

            await action(eventArgs, stoppingToken);

            // The time is recorded only after the action succeeds. A failed run leaves the job due
            // at the next tick.
            _timeManager.RefreshTime(_jobId);
        }, startImmediately);
    }

    /// <inheritdoc />
    public void RunNow()
    {
        _periodicTask.RunNow();
    }

    /// <inheritdoc />
    public void Stop()
    {
        _periodicTask.Stop();
    }

    private void LogTarget(Delegate del)
    {
        // This uses the persisted interval, not the inner timer's interval, to decide whether to
        // log.
        if (_interval >= _minimumTaskIntervalForLogging)
        {
            string owningClassName = del.Target?.GetType().Name ?? del.Method.DeclaringType?.Name ?? string.Empty;
            string methodName = del.Method.Name;
            _logger.LogInformation(
                "Executing persisted periodic task {OwningClassName}:{MethodName}",
                owningClassName,
                methodName);
        }
    }

    /// <summary>
    /// Disposes instance of <see cref="PersistedPeriodicTask"/> class.
    /// </summary>
    public void Dispose()
    {
        _periodicTask.Dispose();
    }
}
