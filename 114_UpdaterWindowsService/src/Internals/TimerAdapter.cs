/*
 * Wraps a System.Timers.Timer behind ITimer, exposing its interval as a TimeSpan and re-raising
 * its Elapsed event with the original sender and arguments.
 */
using System;
using System.Timers;
using UpdaterWindowsService.Interfaces.Internals;
using Timer = System.Timers.Timer;

namespace UpdaterWindowsService.Internals;

public class TimerAdapter : ITimer, IDisposable
{
    private readonly Timer _timer;

    public TimeSpan Interval
    {
        get
        {
            // The interval is converted to and from milliseconds, so 30 seconds is stored as
            // 30000.
            return TimeSpan.FromMilliseconds(_timer.Interval);
        }
        set
        {
            _timer.Interval = value.TotalMilliseconds;
        }
    }

    public event EventHandler<ElapsedEventArgs>? Elapsed;

    public TimerAdapter()
    {
        _timer = new Timer();
        // Subscribers attach to this adapter's event rather than the inner timer's, and the lambda
        // forwards each tick, which System.Timers.Timer raises on a thread-pool thread.
        _timer.Elapsed += (sender, args) => Elapsed?.Invoke(sender, args);
    }

    public void Start()
    {
        _timer.Start();
    }

    public void Stop()
    {
        _timer.Stop();
    }

    public void Dispose()
    {
        _timer?.Dispose();
    }
}
