/*
 * Tracks the running connection attempt so it can be stopped. The attempt should take its token
 * from GetCancellationToken, and its task goes in ConnectionTask. CancelCurrentConnection signals
 * that token, waits for the task, clears it and returns the elapsed milliseconds.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.Utilities;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

public class ConnectionKeeper
{
    private readonly ILogger<ConnectionKeeper> _logger = null!;
    private readonly Canceller _connectionCanceller = null!;

    public ConnectionKeeper(ILogger<ConnectionKeeper> logger)
    {
        _logger = logger;
        _connectionCanceller = new Canceller();
    }

    public Task? ConnectionTask { get; set; }

    public async Task<long> CancelCurrentConnection()
    {
        var sw = Stopwatch.StartNew();
        // Cancelling replaces the token source, so a token requested after this call belongs to
        // the next attempt.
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
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Connection task failed: ");
        }
        finally
        {
            sw.Stop();
        }

        // Cleared only after the wait, so a second call during the wait still awaits the same
        // task.
        ConnectionTask = null;
        _logger.LogInformation("Connection cancelled in {ElapsedMilliseconds}ms", sw.ElapsedMilliseconds);
        return sw.ElapsedMilliseconds;
    }

    public CancellationToken GetCancellationToken() => _connectionCanceller.Token;
}
