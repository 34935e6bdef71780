/*
 * Hands out a cancellation token. Cancel cancels and disposes the current source, then swaps in a
 * fresh one, so any Token read afterwards is not cancelled.
 */
using System.Threading;

namespace BrareVan.LorbeRel.Connection.Common.Utilities;

internal sealed class Canceller
{
    private CancellationTokenSource _tokenSource = new CancellationTokenSource();

    public CancellationToken Token => _tokenSource.Token;

    public void Cancel()
    {
        _tokenSource.Cancel();
        _tokenSource.Dispose();

        _tokenSource = new CancellationTokenSource();
    }
}
