using System.Timers;
using Timer = System.Timers.Timer;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.PeriodicTasks.Controllers;

/// <summary>
/// Periodic task with possibility to pause current execution.
/// </summary>
internal class PeriodicTaskWithPause : PeriodicTask, IPeriodicTaskWithPause
{
    private readonly Timer _pauseTimer;

    /// <summary>
    /// Initializes an instance of <see cref="PeriodicTaskWithPause"/> class.
    /// </summary>
    /// <param name="interval">Interval of the task.</param>
    /// <param name="logger">Logger instance.</param>
    public PeriodicTaskWithPause(
        TimeSpan interval,
        ILogger logger,
        CancellationToken stoppingToken)
        : base(interval, logger, stoppingToken)
    {
        // Disabled until PauseFor. AutoReset is true, but TimerOnElapsed stops it through Continue
        // after the first elapse.
        _pauseTimer = new Timer
        {
            AutoReset = true,
            Enabled = false
        };
    }

    /// <summary>
    /// Initializes an instance of <see cref="PeriodicTaskWithPause"/> class.
    /// </summary>
    /// <param name="interval">Interval of the task.</param>
    /// <param name="timer">Timer used for tasks</param>
    /// <param name="logger">Logger instance.</param>
    public PeriodicTaskWithPause(
        TimeSpan interval,
        ITimer timer,
        ILogger logger,
        CancellationToken stoppingToken)
        : base(interval, timer, logger, stoppingToken)
    {
        _pauseTimer = new Timer
        {
            AutoReset = true,
            Enabled = false
        };
    }

    /// <inheritdoc />
    /// <summary>
    /// Pauses periodic task and resumes it after time interval elapses.
    /// </summary>
    /// <param name="timeSpan">Pauses task execution for provided time.</param>
    public void PauseFor(TimeSpan timeSpan)
    {
        // System.Timers.Timer rejects zero or negative intervals, so the pause must be positive.
        _pauseTimer.Interval = timeSpan.TotalMilliseconds;
        // The handler is removed before it is added, so repeated pauses never attach it twice.
        _pauseTimer.Elapsed -= TimerOnElapsed;
        _pauseTimer.Elapsed += TimerOnElapsed;
        _pauseTimer.Start();
        Timer.Stop();
    }

    /// <inheritdoc />
    public void Continue()
    {
        // Continue can be called without a pause. It then just starts the main timer, which also
        // resumes a stopped task.
        if (_pauseTimer.Enabled)
        {
            _pauseTimer.Stop();
        }

        Timer.Start();
    }

    /// <summary>
    /// Disables execution pause.
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event arguments.</param>
    private void TimerOnElapsed(object? sender, ElapsedEventArgs e)
    {
        Continue();
    }

    /// <inheritdoc />
    public new void Dispose()
    {
        _pauseTimer?.Dispose();
        base.Dispose();
    }
}
