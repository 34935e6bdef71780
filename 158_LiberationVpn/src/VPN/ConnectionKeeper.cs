/*
 * Keeps the task of the current connection attempt and the token that attempt watches, and ends
 * them together. A caller takes GetCancellationToken, starts work with it and stores the task in
 * ConnectionTask. CancelCurrentConnection then signals that token, waits for the task to end,
 * clears ConnectionTask and returns the elapsed milliseconds.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Liberation.Vpn.Utilities;
using Microsoft.Extensions.Logging;

namespace Liberation.Vpn.VPN
{
    public class ConnectionKeeper
    {
        private readonly ILogger<ConnectionKeeper> _logger;

        private readonly Canceller _connectionCanceller;

        public ConnectionKeeper(ILogger<ConnectionKeeper> logger)
        {
            _logger = logger;
            _connectionCanceller = new Canceller();
        }

        public Task ConnectionTask { get; set; }

        public async Task<long> CancelCurrentConnection()
        {
            var stopwatch = Stopwatch.StartNew();
            // Signalling before the await lets the running task see its token and stop. Awaiting
            // first would wait until the task ended on its own.
            _connectionCanceller.Cancel();

            try
            {
                if (ConnectionTask is not null)
                {
                    await ConnectionTask;
                }
            }
            catch (OperationCanceledException)
            {
              //cancelled
            }
            catch (Exception e)
            {
                // Cancellation is the expected ending and is swallowed above; other failures are
                // only logged, so this method completes even when the task faulted.
                _logger.LogError(e, "Connection task failed: ");
            }
            finally
            {
                stopwatch.Stop();
            }

            ConnectionTask = null;

            _logger.LogInformation("Connection cancelled in {ElapsedMilliseconds}ms", stopwatch.ElapsedMilliseconds);

            return stopwatch.ElapsedMilliseconds;
        }

        public CancellationToken GetCancellationToken()
        {
            return _connectionCanceller.Token;
        }
    }
}
