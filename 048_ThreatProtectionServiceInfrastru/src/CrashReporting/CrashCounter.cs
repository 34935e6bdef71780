/*
 * Counts how often an identical exception occurred within a sliding time window. It keeps one
 * timestamp list per exception and prunes old entries on every registration under a single lock.
 */
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.CrashReporting;

public class CrashCounter : ICrashCounter
{
    /// <summary>
    /// The key is exception type, message and stack trace, so the same type thrown from a different
    /// place is counted separately.
    /// </summary>
    private readonly Dictionary<(Type, string, string), List<DateTime>> _exceptionCounts = new();
    private readonly TimeSpan _throttleTimeout;
    private readonly object _lockObject = new();

    public CrashCounter(TimeSpan throttleTimeout)
    {
        _throttleTimeout = throttleTimeout;
    }

    public int RegisterException(Exception ex)
    {
        var key = (ex.GetType(), ex.Message, ex.StackTrace);
        var now = DateTime.UtcNow;
        lock (_lockObject)
        {
            // Pruning comes first so the returned count covers only the window. With a 60 s
            // timeout, hits at 0 s, 30 s and 90 s return 1, 2 and 2.
            CleanExpiredExceptions();
            if (_exceptionCounts.TryGetValue(key, out var existingList))
            {
                existingList.Add(now);
                return existingList.Count;
            }
            _exceptionCounts[key] = new List<DateTime>() { now };
        }
        return 1;
    }

    private void CleanExpiredExceptions()
    {
        foreach (var exceptionList in _exceptionCounts.Values)
        {
            exceptionList.RemoveAll(ex => IsExceptionExpired(ex, _throttleTimeout));
        }
        CleanEmptyKeys();
    }
    
    
    private void CleanEmptyKeys()
    {
        // Iterates a snapshot, because removing entries from the dictionary while enumerating it
        // directly would throw.
        foreach (var pair in _exceptionCounts.ToArray())
        {
            if (!pair.Value.Any())
            {
                _exceptionCounts.Remove(pair.Key);
            }
        }
    }

    private static bool IsExceptionExpired(DateTime exceptionTime, TimeSpan timeout) =>
        exceptionTime < DateTime.UtcNow.Subtract(timeout);
}
