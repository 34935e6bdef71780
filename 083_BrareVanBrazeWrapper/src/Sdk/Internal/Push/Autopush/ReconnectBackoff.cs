namespace BrareVan.BrazeWrapper.Sdk.Internal.Push.Autopush;

/// <summary>
/// Exponential backoff with full jitter (AWS-recommended flavour),
/// capped at 5 min. The random source is injectable so tests can pin it deterministically instead of mocking
/// <c>Random</c> directly.
/// </summary>
internal class ReconnectBackoff(Func<double> randomSource)
{
    private static readonly TimeSpan _baseDelay = TimeSpan.FromSeconds(5);
    private static readonly TimeSpan _maxDelay = TimeSpan.FromMinutes(5);
    private const double Multiplier = 2d;

    private readonly Func<double> _randomSource = randomSource;
    private int _consecutiveFailures;

    public int FailureCount => _consecutiveFailures;

    /// <summary>
    /// Returns the delay to wait before the next reconnect attempt and records one more consecutive failure.
    /// </summary>
    public TimeSpan NextDelay()
    {
        // The ceiling doubles from 5 s. Failures 0→5000 ms, 1→10000 ms, and 6→320000 ms, which is
        // clamped to 300000 ms.
        var ceilingMs = Math.Min(_baseDelay.TotalMilliseconds * Math.Pow(Multiplier, _consecutiveFailures), _maxDelay.TotalMilliseconds);
        // Full jitter scales the ceiling by the random source, so 0.5 at a 10000 ms ceiling gives
        // 5000 ms.
        var delayMs = ceilingMs * _randomSource();
        // Counting after computing means the first delay uses exponent zero.
        _consecutiveFailures++;
        return TimeSpan.FromMilliseconds(delayMs);
    }

    /// <summary>Called once a connection is healthy again.</summary>
    public void Reset() => _consecutiveFailures = 0;
}
