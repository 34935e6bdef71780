namespace BrareVan.Communication.Pipes.Info;

/// <summary>
/// A class holding a cached value that is only valid for some time, be it expired or errored.
/// </summary>
internal sealed class ExpiringValue<TKey, TValue> where TKey : struct where TValue : class
{
    /// <summary>
    /// States are checked in declaration order by GetCacheState: an error outranks any timestamp.
    /// </summary>
    private enum CacheState
    {
        Empty,
        Errored,
        Expired,
        Stale,
        Valid,
    }

    /// <summary>
    /// Marker error meaning no hydration has completed yet, which distinguishes Empty from Errored.
    /// </summary>
    private sealed class PipeCacheNotSetException : Exception;

    private readonly TKey _key;
    private readonly TimeSpan _staleBuffer;
    private readonly TimeSpan _expireAfter;
    private readonly Func<TKey, CancellationToken, Task<Result<TValue, Exception>>> _hydration;
    private Result<TValue, Exception> _value;
    private DateTime _staleAt;
    private DateTime _expiresAt;
    private int _hydrating; // 0 or 1; managed by Interlocked
    private TaskCompletionSource<Result<TValue, Exception>> _hydrationCompletion = new(TaskCreationOptions.RunContinuationsAsynchronously);

    internal ExpiringValue(TKey key, TimeSpan expireAfter, TimeSpan staleBuffer,
        Func<TKey, CancellationToken, Task<Result<TValue, Exception>>> hydration)
    {
        _key = key;
        _expireAfter = expireAfter;
        _staleBuffer = staleBuffer;
        _hydration = hydration;
        _value = new PipeCacheNotSetException();
        // Timestamps start from construction, e.g. expireAfter 30s and staleBuffer 10s give stale
        // at +30s and expired at +40s.
        _staleAt = DateTime.UtcNow.Add(_expireAfter);
        _expiresAt = _staleAt.Add(_staleBuffer);
    }

    private async Task TryReHydrate(CancellationToken ct)
    {
        // if any hydration is already in progress, simply let it be
        if (Interlocked.CompareExchange(ref _hydrating, 1, 0) == 0)
        {
            var refreshed = false;
            try
            {
                var result = await TryHydrateInner(ct).ConfigureAwait(false);
                refreshed = result.IsValue();
            }
            finally
            {
                _ = Interlocked.Exchange(ref _hydrating, 0);

                // Times are extended only after a successful fetch, so a failed refresh leaves a
                // stale or expired value due for another try.
                if (refreshed)
                {
                    _staleAt = DateTime.UtcNow.Add(_expireAfter);
                    _expiresAt = _staleAt.Add(_staleBuffer);
                }
            }
        }
    }

    private async Task<Result<TValue, Exception>> TryHydrateInner(CancellationToken ct)
    {
        var current = new TaskCompletionSource<Result<TValue, Exception>>(TaskCreationOptions.RunContinuationsAsynchronously);
        // The old completion source is swapped out first so callers that already took it still get
        // this result.
        var last = Interlocked.Exchange(ref _hydrationCompletion, current);

        Result<TValue, Exception> result;
        try
        {
            result = await _hydration(_key, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            result = ex;
        }

        // overwrite only on success or new error
        if (result.IsValue() || !_value.IsValue())
        {
            _value = result;
        }

        // notify existing "claimers" of the new values
        last.TrySetResult(_value);
        // Set here so the next Empty or Errored reader finds this completion already finished.
        current.SetResult(_value);
        return result;
    }

    private CacheState GetCacheState(DateTime now)
    {
        if (_value.IsErrorFit(ex => ex is PipeCacheNotSetException))
        {
            return CacheState.Empty;
        }

        if (_value.IsErrorFit(_ => true))
        {
            return CacheState.Errored;
        }

        if (now > _expiresAt)
        {
            return CacheState.Expired;
        }

        if (now > _staleAt)
        {
            return CacheState.Stale;
        }

        return CacheState.Valid;
    }

    /// <summary>
    /// Gets the value. May sometimes be Errored or Empty Result and it is the client that has to
    /// decide how to react to that.
    /// </summary>
    /// <param name="ct">Cancellation token.</param>
    /// <returns>Result with TValue or Exception for value.</returns>
    internal async Task<Result<TValue, Exception>> GetValue(CancellationToken ct)
    {
        var state = GetCacheState(DateTime.UtcNow);

        // Every non-valid state starts a background refresh; Stale and Expired still serve the old
        // value immediately.
        if (state is CacheState.Empty or CacheState.Errored or CacheState.Expired or CacheState.Stale)
        {
            TryReHydrate(ct).ConfigureAwait(false); // do not await intentionally; re-fetch in the bg
        }

        // Only Empty or Errored callers wait, since there is no good value to return.
        if (state is CacheState.Empty or CacheState.Errored)
        {
            // fetch new or fail trying
            return await _hydrationCompletion.Task.ConfigureAwait(false);
        }

        // return the old value if valid, stale or expired
        return _value;
    }

    internal TValue? GetCurrent()
    {
        return _value.GetValueOr(_ => null);
    }
}
