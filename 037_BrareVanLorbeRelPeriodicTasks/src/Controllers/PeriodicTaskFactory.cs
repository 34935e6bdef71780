using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.PeriodicTasks.Models;

namespace BrareVan.LorbeRel.PeriodicTasks.Controllers;

/// <summary>
/// Factory to create and manage Periodic task instances
/// </summary>
internal class PeriodicTaskFactory : IPeriodicTaskFactory, IDisposable
{
    /// <summary>
    /// Every task created by this factory shares this token, so disposing the factory stops all of
    /// them.
    /// </summary>
    private readonly CancellationTokenSource _stoppingCancellationTokenSource;
    private readonly PeriodicTasksTimeManager _timeManager;
    private readonly ILoggerFactory _loggerFactory;

    /// <summary>
    /// Creates new instance of <see cref="PeriodicTaskFactory"/> class.
    /// </summary>
    /// <param name="timeManager">Instance of <see cref="PeriodicTasksTimeManager"/> to manage persisted tasks.</param>
    /// <param name="loggerFactory">Factory to create new <see cref="ILogger"/> instances.</param>
    public PeriodicTaskFactory(PeriodicTasksTimeManager timeManager, ILoggerFactory loggerFactory)
    {
        _stoppingCancellationTokenSource = new CancellationTokenSource();
        _timeManager = timeManager;
        _loggerFactory = loggerFactory;
    }


    /// <summary>
    /// Create new instance of a periodic task without pause support
    /// </summary>
    /// <param name="interval">Task execution interval</param>
    /// <returns>New instance of <see cref="IPeriodicTask"/> class</returns>
    public IPeriodicTask Create(TimeSpan interval)
    {
        // Without pause support, the task keeps running until it is stopped or the factory is
        // disposed.
        return new PeriodicTask(
            interval,
            _loggerFactory.CreateLogger<PeriodicTask>(),
            _stoppingCancellationTokenSource.Token);
    }

    /// <summary>
    /// Create new instance of a periodic task without pause support
    /// </summary>
    /// <param name="policy">Policy how the task will behave when it is started</param>
    /// <returns>New instance of <see cref="IPeriodicTask"/> class</returns>
    public IPeriodicTask Create(PeriodicTaskPolicy policy)
    {
        return new PeriodicTask(
            policy,
            _loggerFactory.CreateLogger<PeriodicTask>(),
            _stoppingCancellationTokenSource.Token);
    }

    /// <summary>
    /// Create new instance of a periodic task that will be stopped when it is executed first time.
    /// </summary>
    /// <param name="interval">Task execution interval</param>
    /// <returns>New instance of <see cref="PeriodicTask"/> class</returns>
    public IPeriodicTask CreateOneTime(TimeSpan interval)
    {
        // A one-time task stops its own timer as soon as a run begins. It does not wait for the
        // run to finish.
        return new PeriodicTask(
            interval,
            _loggerFactory.CreateLogger<PeriodicTask>(),
            _stoppingCancellationTokenSource.Token,
            true);
    }

    /// <summary>
    /// Create new instance of a periodic task that supports pause.
    /// </summary>
    /// <param name="interval">Task execution interval</param>
    /// <returns>New instance of <see cref="IPeriodicTaskWithPause"/> class</returns>
    public IPeriodicTaskWithPause CreateWithPause(TimeSpan interval)
    {
        return new PeriodicTaskWithPause(
            interval,
            _loggerFactory.CreateLogger<PeriodicTaskWithPause>(),
            _stoppingCancellationTokenSource.Token);
    }

    /// <summary>
    /// Creates new instance of <see cref="IPeriodicTask"/> that is persisted - interval elapsed time is kept between invokes.
    /// </summary>
    /// <param name="jobId">Task identifier to determine elapsed time when application restarts</param>
    /// <param name="periodicTask">Task instance</param>
    /// <param name="interval">Execution interval</param>
    /// <returns>New instance of <see cref="PersistedPeriodicTask"/> class</returns>
    public IPeriodicTask CreatePersistedPeriodicTask(Guid jobId, IPeriodicTask periodicTask, TimeSpan interval)
    {
        // The wrapped task's own timer only decides how often the elapsed time is checked. The
        // interval passed here decides whether the job actually runs.
        return new PersistedPeriodicTask(jobId, periodicTask, interval, _timeManager,
            _loggerFactory.CreateLogger<PersistedPeriodicTask>());
    }

    /// <summary>
    /// Cancel all started tasks
    /// </summary>
    public void Dispose()
    {
        // Cancel comes before Dispose so tasks waiting on the token are released first.
        _stoppingCancellationTokenSource.Cancel();
        _stoppingCancellationTokenSource.Dispose();
    }
}
