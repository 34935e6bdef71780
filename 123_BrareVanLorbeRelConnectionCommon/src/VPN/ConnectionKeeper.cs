/*
 * Coordinates cancelling an in-flight connection attempt. Callers take a token from
 * GetCancellationToken and store their work in ConnectionTask. CancelCurrentConnection then
 * cancels that token, waits for the task to end and returns the elapsed milliseconds. Fetch the
 * token before cancelling: Cancel replaces the source, so tokens fetched later belong to the new
 * source.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Common.Utilities;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Common.VPN;

public class ConnectionKeeper
{
    private readonly ILogger<ConnectionKeeper> _logger;
    private readonly Canceller _connectionCanceller;

    public ConnectionKeeper(ILogger<ConnectionKeeper> logger)
    {
        _logger = logger;
        _connectionCanceller = new Canceller();
    }

    public Task? ConnectionTask { get; set; }

    /// <summary>
    /// Returns Cancellation Duration
    /// </summary>
    /// <returns>Returns the <see cref="long"/> value representing the duration of the cancellation in milliseconds.</returns>
    public async Task<long> CancelCurrentConnection()
    {
        var sw = Stopwatch.StartNew();
        // The token is cancelled first so the awaited task can see it. Cancellation exceptions are
        // swallowed and any other failure is only logged, so this method does not throw when the
        // task fails.
        _connectionCanceller.Cancel();

        try
        {
            if (ConnectionTask != null)
            {
                await ConnectionTask;
            }
        }
        catch (OperationCanceledException)
        {
            // Ignore cancellation
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, $"Connection task failed: ");
        }
        finally
        {
            sw.Stop();
        }
        // Cleared even after a failure, so a second call does not await the old task again.
        ConnectionTask = null;

        _logger.LogInformation("Connection cancelled in {ElapsedMilliseconds}ms", sw.ElapsedMilliseconds);

        return sw.ElapsedMilliseconds;
    }

    public CancellationToken GetCancellationToken()
    {
        return _connectionCanceller.Token;
    }

}
