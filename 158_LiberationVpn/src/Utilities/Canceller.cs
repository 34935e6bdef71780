/*
 * Hands out a cancellation token; Cancel signals it, disposes its source and swaps in a fresh one.
 * Tokens read earlier stay cancelled, and Token then returns a new, uncancelled one.
 */
using System.Threading;

namespace Liberation.Vpn.Utilities
{
    internal sealed class Canceller
    {
        private CancellationTokenSource _tokenSource = new();

        public CancellationToken Token => _tokenSource.Token;

        public void Cancel()
        {
            _tokenSource.Cancel();
            _tokenSource.Dispose();
            _tokenSource = new CancellationTokenSource();
        }
    }
}
