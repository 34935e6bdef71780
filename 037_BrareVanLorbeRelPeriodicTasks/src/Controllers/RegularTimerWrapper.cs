/*
 * Adapts a System.Timers.Timer to ITimer and re-raises each Elapsed as Tick. Every call into the
 * inner timer runs under one lock. After Dispose sets _disposed, later mutating calls either throw
 * or return silently.
 */
using System;
using System.Timers;
using Timer = System.Timers.Timer;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;

namespace BrareVan.LorbeRel.PeriodicTasks.Controllers;

internal class RegularTimerWrapper : ITimer, IDisposable
{
    private bool _disposed;
    private readonly Timer _timer = new();
    private readonly object _lock = new();

    public RegularTimerWrapper()
    {
        _timer.Elapsed += HandleTick;
    }

    public event EventHandler? Tick;

    public TimeSpan Interval
    {
        get => GuardedGet(timer => TimeSpan.FromMilliseconds(timer.Interval));
        // The value is converted to milliseconds, so a 1.5 second TimeSpan becomes 1500.
        set => GuardedCall(timer => timer.Interval = value.TotalMilliseconds);
    }

    public bool IsRunning => GuardedGet(timer => timer.Enabled);

    private void HandleTick(object? sender, ElapsedEventArgs e)
    {
        // The sender passed on is the inner Timer, not this wrapper.
        Tick?.Invoke(sender, EventArgs.Empty);
    }

    public void Dispose()
    {
        GuardedCall(timer =>
        {
            _disposed = true;
            // Unsubscribing before disposal stops any further forwarding to Tick.
            timer.Elapsed -= HandleTick;
            timer.Dispose();
        });
    }

    public void Start()
    {
        GuardedCall(t => t.Start(), true);
    }

    public void Stop()
    {
        GuardedCall(t => t.Stop());
    }

    private void GuardedCall(Action<Timer> action, bool throwWhenDisposed = false)
    {
        lock (_lock)
        {
            if (_disposed)
            {
                // Only Start passes true, so Start after disposal throws ObjectDisposedException,
                // while Stop, setting Interval and a repeated Dispose just return.
                ObjectDisposedException.ThrowIf(throwWhenDisposed, this);
                return;
            }

            action(_timer);
        }
    }

    private T GuardedGet<T>(Func<Timer, T> read)
    {
        lock (_lock)
        {
            // Reads skip the _disposed check, so they still reach the timer after Dispose.
            return read(_timer);
        }
    }
}
