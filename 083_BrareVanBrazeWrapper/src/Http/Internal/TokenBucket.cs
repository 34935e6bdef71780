/*
 * A token bucket tracked by a single timestamp, the moment it would be full again, instead of a
 * token count. Taking a token pushes that moment one refill interval later. If the time until full
 * then exceeds capacity minus one intervals, the caller waits for the excess. Tokens are reserved
 * under the lock before any wait, so concurrent callers queue at successive intervals.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.BrazeWrapper.Http.Internal;

internal class TokenBucket
{
    private readonly TimeProvider _timeProvider;
    private readonly int _capacity;
    private readonly TimeSpan _refillInterval;
    private readonly long _lastTokenAvailableUntil;
    private readonly object _tokenLock;

    private long _fullAgainAt;

    public TokenBucket(
        TimeProvider timeProvider,
        int capacity,
        TimeSpan refillInterval)
    {
        _timeProvider = timeProvider;
        _capacity = capacity;
        _refillInterval = refillInterval;
        // Example: with capacity 5 and an interval of 180 s, any time-until-full up to 720 s still
        // leaves a token.
        _lastTokenAvailableUntil = ((long)capacity - 1) * refillInterval.Ticks;
        _tokenLock = new();
        _fullAgainAt = timeProvider.GetUtcNow().UtcTicks;
    }

    public int AvailableTokens => _capacity - GetConsumedTokens();

    public async Task TakeOneToken(CancellationToken ct)
    {
        long timeUntilFull;

        lock (_tokenLock)
        {
            ReadTimeUntilFull(out var now, out timeUntilFull);
            ConsumeOneToken(now, timeUntilFull);
        }

        // Example: five quick takes bring time-until-full to 900 s. The sixth take reads 900,
        // which is over 720, and waits 180 s.
        if (IsBucketEmpty(timeUntilFull))
        {
            await WaitForNextToken(timeUntilFull, ct).ConfigureAwait(false);
        }
    }

    private bool IsBucketEmpty(long timeUntilFull) => timeUntilFull > _lastTokenAvailableUntil;

    private Task WaitForNextToken(long timeUntilFull, CancellationToken ct) =>
        Task.Delay(TimeSpan.FromTicks(timeUntilFull - _lastTokenAvailableUntil), _timeProvider, ct);

    private void ReadTimeUntilFull(out long now, out long timeUntilFull)
    {
        now = _timeProvider.GetUtcNow().UtcTicks;
        // Clamped at zero, so a bucket left idle past its full time counts as full rather than
        // overfull.
        timeUntilFull = Math.Max(0, Interlocked.Read(in _fullAgainAt) - now);
    }

    private void ConsumeOneToken(long now, long timeUntilFull)
    {
        _fullAgainAt = now + timeUntilFull + _refillInterval.Ticks;
    }

    private int GetConsumedTokens()
    {
        ReadTimeUntilFull(out var now, out var timeUntilFull);

        // Consumed tokens are the time until full in whole intervals, rounded up. Example: 200 s
        // at 180 s per interval gives 1 + 1 = 2 consumed, so capacity 5 shows 3 available.
        var refillIntervals = timeUntilFull / _refillInterval.Ticks;
        var partialInterval = timeUntilFull % _refillInterval.Ticks > 0 ? 1 : 0;

        return (int)refillIntervals + partialInterval;
    }
}
