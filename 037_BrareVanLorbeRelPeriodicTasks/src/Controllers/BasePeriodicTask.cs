using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions.Tracing;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.PeriodicTasks.Enums;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;

namespace BrareVan.LorbeRel.PeriodicTasks.Controllers;

/// <summary>
/// Base periodic task representation.
/// </summary>
public abstract class BasePeriodicTask : IPeriodicTask
{
    /// <summary>
    /// Tasks with shorter intervals log too often, so only tasks running every 10 minutes or more
    /// log their start and finish.
    /// </summary>
    private static readonly TimeSpan _minimumTaskIntervalForLogging = TimeSpan.FromMinutes(10);
    private readonly AsyncLock _lock = new();
    private readonly bool _oneTimeUse;
    private readonly ILogger _logger;
    private readonly CancellationTokenRegistration _stoppingRegistration;
    protected readonly CancellationToken _stoppingToken;

    # pragma warning disable IDE1006 // Naming Styles
    protected readonly ITimer Timer;
    # pragma warning restore IDE1006 // Naming Styles

    /// <summary>
    /// Initializes an instance of <see cref="BasePeriodicTask"/> class.
    /// </summary>
    /// <param name="interval">Interval of the task.</param>
    /// <param name="logger">Logger instance.</param>
    /// <param name="oneTimeUse">Whether the task should be stopped after firing for the first time.</param>
    protected BasePeriodicTask(
        TimeSpan interval,
        ILogger logger,
        CancellationToken stoppingToken,
        bool oneTimeUse = false)
        : this(interval, new RegularTimerWrapper(), logger, stoppingToken, oneTimeUse)
    {
    }

    /// <summary>
    /// Initializes an instance of <see cref="BasePeriodicTask"/> class.
    /// </summary>
    /// <param name="interval">Interval of the task.</param>
    /// <param name="timer">Timer used for tasks</param>
    /// <param name="logger">Logger instance.</param>
    /// <param name="oneTimeUse">Whether the task should be stopped after firing for the first time.</param>
    protected BasePeriodicTask(TimeSpan interval,
        ITimer timer,
        ILogger logger,
        CancellationToken stoppingToken,
        bool oneTimeUse = false)
    {
        Timer = timer;
        _logger = logger;

        Timer.Interval = interval;
        Timer.Tick += OnTimerTick;

        _oneTimeUse = oneTimeUse;

        _stoppingToken = stoppingToken;
        // Cancelling the shared stopping token stops this timer. Dispose removes the registration
        // so the token does not keep a disposed timer alive.
        _stoppingRegistration = _stoppingToken.Register(Timer.Stop);
    }

    /// <summary>
    /// Indicates whether the task is running.
    /// </summary>
    public bool IsRunning => Timer.IsRunning;

    /// <inheritdoc/>
    public abstract void Start(Func<CancellationToken, Task> action, bool startImmediately = false);

    /// <inheritdoc/>
    public abstract void Start(Func<PeriodicTaskTriggeredEventArgs, CancellationToken, Task> action, bool startImmediately = false);

    /// <inheritdoc/>
    public abstract void Stop();

    /// <inheritdoc/>
    public abstract void SetInterval(TimeSpan interval);

    /// <inheritdoc/>
    public abstract void Reset();

    /// <summary>
    /// Main operation to execute on each tick of the task.
    /// </summary>
    /// <param name="eventArgs">Arguments that were passed when the trigger was raised.</param>
    protected abstract Task Execute(PeriodicTaskTriggeredEventArgs eventArgs);

    private void OnTimerTick(object t, EventArgs e)
    {
        RunTask(new PeriodicTaskTriggeredEventArgs(false, false));
    }

    /// <summary>
    /// This is async void because it is called from timer events and public triggers that cannot
    /// await. Exceptions are caught inside RunTaskInternal, so none reach this method.
    /// </summary>
    protected async void RunTask(PeriodicTaskTriggeredEventArgs eventArgs)
    {
        Task runTask;

        // This suppress allows to continue the task run even after the caller of the method returns
        using (ExecutionContext.SuppressFlow())
        {
            runTask = RunTaskInternal(eventArgs);
        }

        // The task has already started. Awaiting it here only keeps the method alive until the run
        // completes.
        await runTask.ConfigureAwait(false);
    }

    /// <summary>
    /// Runs are serialized by _lock. A tick that fires while a run is in progress waits for the
    /// lock instead of overlapping. Runs are therefore queued, not skipped.
    /// </summary>
    private async Task RunTaskInternal(PeriodicTaskTriggeredEventArgs eventArgs)
    {
        // Stop the task to avoid it being called second time while waiting for lock.
        if (_oneTimeUse)
        {
            Timer.Stop();
        }

        try
        {
            // Waiting for the lock is cancellable, so shutdown ends pending runs with
            // OperationCanceledException, which is logged as a warning.
            using (await _lock.LockAsync(_stoppingToken))
            {
                await Task.Run(async () =>
                {
                    // Flow was suppressed in RunTask, so a trace id is set again on the pool
                    // thread.
                    LoggingTraceIdContext.ForceSet();
                    await BeforeExecute()
                        .ConfigureAwait(false);
                    await Execute(eventArgs)
                        .ConfigureAwait(false);
                    // AfterExecute runs only if Execute succeeds. In PeriodicTask, a failed run
                    // therefore does not count toward the period count.
                    await AfterExecute()
                        .ConfigureAwait(false);
                }, _stoppingToken).ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException)
        {
            _logger.LogWarning("Periodic task {TaskName} cancelled", GetTaskName());
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error executing periodic task {TaskName}", GetTaskName());
        }
    }

    /// <summary>The current interval of the task's timer.</summary>
    public TimeSpan InitialInterval => Timer.Interval;

    /// <summary>
    /// Returns the normalized name of the task.
    /// </summary>
    /// <returns>Normalized name of the task.</returns>
    protected virtual string GetTaskName()
    {
        return GetType().Name;
    }

    /// <summary>
    /// Action to perform before the <see cref="Execute(PeriodicTaskTriggeredEventArgs)"/> abstract method.
    /// </summary>
    protected virtual Task BeforeExecute()
    {
        LogExecution("Executing periodic task");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Action to perform after the <see cref="Execute(PeriodicTaskTriggeredEventArgs)"/> abstract method.
    /// </summary>
    protected virtual Task AfterExecute()
    {
        LogExecution("Finished executing periodic task");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Manually trigger the task.
    /// </summary>
    public void RunNow()
    {
        RunTask(new PeriodicTaskTriggeredEventArgs(true, false));
    }

    /// <inheritdoc />
    public void Dispose()
    {
        _stoppingRegistration.Dispose();
        Timer.Tick -= OnTimerTick;
        Timer.Dispose();
    }

    protected void LogExecution(string message)
    {
        // Short-interval tasks skip debug logging to keep the log small. Tasks that fire every 10
        // minutes or more still log.
        if (Timer.Interval >= _minimumTaskIntervalForLogging)
        {
            _logger.LogDebug("{Message} {Name}", message, GetTaskName());
        }
    }
}
