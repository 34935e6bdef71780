using BrareVan.Nat.Interfaces;

namespace BrareVan.Nat.Mapping.Cleanup;

/// <summary>
/// Throttles a cleanup action: Invoke runs it only when more than the set seconds (10 by default)
/// have passed since construction or the last run, and passes the time provider along.
/// </summary>
public class TimedCleanup(Action<ITimeProvider> runner, ITimeProvider timeProvider, int seconds = 10)
{
    private readonly int _seconds = seconds;
    private DateTime _lastRun = timeProvider.Now;


    public void Invoke()
    {
        var now = timeProvider.Now;
        if ((now - _lastRun).TotalSeconds <= _seconds)
        {
            return;
        }

        runner(timeProvider);
        _lastRun = now;
    }
}
