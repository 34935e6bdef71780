/*
 * Runs a sync callback in a background loop that syncs, waits the interval and repeats until
 * disposed. EnsureStarted starts the loop at most once per instance, and Dispose cancels the token
 * that ends both the wait and the loop. A failing sync is logged and the loop continues.
 */
using Microsoft.Extensions.Logging;

namespace FeatureConfig;

internal sealed class PeriodicRefresher : IDisposable
{
    private readonly Func<CancellationToken, Task> _synchronize;
    private readonly TimeSpan _refreshInterval;
    private readonly ILogger _logger;

    private readonly CancellationTokenSource _cancellationTokenSource;
    /// <summary>
    /// 0 means not started and 1 means started; it is never reset, so a disposed refresher cannot
    /// be restarted.
    /// </summary>
    private int _isRunning;

    public PeriodicRefresher(Func<CancellationToken, Task> synchronize, TimeSpan refreshInterval, ILogger logger)
    {
        _synchronize = synchronize;
        _refreshInterval = refreshInterval;
        _logger = logger;
        _cancellationTokenSource = new CancellationTokenSource();
    }

    public void EnsureStarted()
    {
        if (Interlocked.CompareExchange(ref _isRunning, 1, 0) == 0)
        {
            // Fire-and-forget; if the token is already cancelled, Task.Run does not run the loop.
            _ = Task.Run(() => RefreshPeriodically(_cancellationTokenSource.Token), _cancellationTokenSource.Token);
        }
    }

    private async Task RefreshPeriodically(CancellationToken ct)
    {
        while (!ct.IsCancellationRequested)
        {
            // The first sync runs immediately, before any wait.
            await Synchronize(ct).ConfigureAwait(false);
            await WaitForNextRefresh(ct).ConfigureAwait(false);
        }
    }

    private async Task Synchronize(CancellationToken ct)
    {
        try
        {
            await _synchronize(ct).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // ignore
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Periodic refresh failed");
        }
    }

    private async Task WaitForNextRefresh(CancellationToken ct)
    {
        try
        {
            // Cancellation during the wait is swallowed, and the loop condition then ends the
            // loop.
            await Task.Delay(_refreshInterval, ct).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // ignore
        }
    }

    public void Dispose()
    {
        // Cancel comes first so the running loop and its pending delay observe cancellation.
        _cancellationTokenSource.Cancel();
        _cancellationTokenSource.Dispose();
    }
}
