using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Sdk.Extensions;

namespace BrareVan.BrazeWrapper.Sdk.Internal;

/// <summary>
/// Runs a piece of asynchronous work again and again, with a caller-chosen wait between runs.
/// </summary>
/// <remarks>
/// <para>
/// Between runs the timer is idle, and costs nothing; it only wakes for the next run of the
/// work.
/// </para>
/// <para>
/// The work is not awaited by the timer itself. Each tick hands the run to
/// <c>SafeIgnore</c>, so a failing run is logged rather than thrown from the timer callback.
/// Only one run is under way at a time.
/// </para>
/// </remarks>
internal class RecurringWorkTimer : IDisposable
{
    private readonly Func<TimeSpan?> _nextDelay;
    private readonly Func<CancellationToken, Task> _run;
    private readonly ILogger _logger;

    private readonly ITimer _timer;
    private CancellationTokenSource? _runCancellationSource;
    private bool _isDisposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="RecurringWorkTimer"/> class.
    /// </summary>
    /// <param name="timeProvider">
    /// The clock and timer source the cycles are measured against. Normally
    /// <see cref="TimeProvider.System"/>; a fake time provider can drive the loop.
    /// </param>
    /// <param name="nextDelay">
    /// Called after every run that was not cancelled, and when <see cref="Start"/> arms the timer.
    /// Returns the time to wait before the next run, or <c>null</c> for a cycle that does not happen.
    /// A <c>null</c> or non-positive result leaves the timer idle until <see cref="Start"/> is
    /// called again.
    /// </param>
    /// <param name="run">
    /// Performs the work, once per run, on the thread pool. The next cycle is measured from when
    /// the run finishes. A run that was cancelled by <see cref="Stop"/> or <see cref="Dispose"/>
    /// does not arm the next one.
    /// </param>
    /// <param name="logger">The logger to use.</param>
    public RecurringWorkTimer(
        TimeProvider timeProvider,
        Func<TimeSpan?> nextDelay,
        Func<CancellationToken, Task> run,
        ILogger logger)
    {
        _nextDelay = nextDelay;
        _run = run;
        _logger = logger;

        // Created with infinite due time and period, so no tick fires until Arm sets a delay. The
        // period stays infinite in every later change, so each tick is a one-shot and the next is
        // armed only after the run finishes.
        _timer = timeProvider.CreateTimer(OnTick, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
    }

    /// <summary>
    /// Arms the timer for the first run.
    /// </summary>
    public void Start() => Arm();

    /// <summary>
    /// Cancels the run under way, if there is one, and parks the timer as though it had
    /// never been armed.
    /// </summary>
    /// <remarks>
    /// The next cycle does not start. For as long as the timer is parked this way it costs
    /// nothing. <see cref="Start"/> arms it again from the next <c>nextDelay</c> result.
    /// </remarks>
    public void Stop()
    {
        if (_isDisposed)
        {
            return;
        }

        // The run itself sees the cancel through its token, and on finishing it skips Arm because
        // the token was cancelled.
        _runCancellationSource?.Cancel();
        SetTimerDelay(Timeout.InfiniteTimeSpan);
    }

    private void OnTick(object? state)
    {
        // The tick callback cannot await; a fault in the run is logged by SafeIgnore instead of
        // escaping onto the timer thread.
        RunThenArmNext().SafeIgnore(_logger);
    }

    private async Task RunThenArmNext()
    {
        // Disposed when this method returns, after the slot has been cleared, so Stop or Dispose
        // never keeps a disposed source after the run.
        using var cts = new CancellationTokenSource();
        try
        {
            // Only one run at a time: a tick that finds a run already under way does nothing.
            // The source is kept so that Stop or Dispose can cancel the run under way.
            if (_isDisposed || Interlocked.CompareExchange(ref _runCancellationSource, cts, null) != null)
            {
                return;
            }

            await _run(cts.Token).ConfigureAwait(false);
        }
        finally
        {
            // Only clear the slot if the run is still the one held, so the source of another
            // run is never cleared.
            Interlocked.CompareExchange(ref _runCancellationSource, null, cts);

            // A cancelled run is not re-armed: whatever caused the cancel either stopped the
            // timer or disposed it.
            if (!cts.IsCancellationRequested)
            {
                // Arming only after the run means a run that takes longer than the delay never
                // overlaps the next; with a delay of 5 minutes and a 10-second run, runs start
                // about 5 minutes 10 seconds apart.
                Arm();
            }
        }
    }

    private void Arm()
    {
        if (_isDisposed)
        {
            return;
        }

        // Nothing to wait for: the cycle does not happen, and the timer stays idle.
        if (_nextDelay() is not { Ticks: > 0 } delay)
        {
            return;
        }

        SetTimerDelay(delay);
    }

    private void SetTimerDelay(TimeSpan delay)
        => _timer.Change(delay, Timeout.InfiniteTimeSpan);

    /// <summary>
    /// Stops the timer and disposes it.
    /// </summary>
    /// <remarks>
    /// No new run starts after this. A run that has already started is asked to stop, rather
    /// than waited on.
    /// </remarks>
    public void Dispose()
    {
        if (_isDisposed)
        {
            return;
        }

        // Set before cancelling so an Arm reached by a finishing run sees it and does not touch
        // the timer being disposed.
        _isDisposed = true;
        _runCancellationSource?.Cancel();
        _timer.Dispose();
    }
}
