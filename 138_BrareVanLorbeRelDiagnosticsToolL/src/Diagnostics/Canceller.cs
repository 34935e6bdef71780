/*
 * Hands out a cancellation token that can be cancelled more than once: each Cancel signals the
 * current token, then swaps in a fresh source.
 */
using System.Threading;

namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.Diagnostics;
public sealed class Canceller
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
