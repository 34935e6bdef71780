using System.Threading;

namespace BrareVan.LorbeRel.LegacyConnection.Common.Utilities;

/// <summary>
/// Hands out a cancellation token and, on Cancel, signals it and swaps in a fresh source. Tokens
/// taken earlier stay cancelled, and later reads of Token get a new uncancelled one.
/// </summary>
internal sealed class Canceller
{
    private CancellationTokenSource _tokenSource = new ();

    public CancellationToken Token => _tokenSource.Token;

    public void Cancel()
    {
        _tokenSource.Cancel();
        _tokenSource.Dispose();
        _tokenSource = new CancellationTokenSource();
    }
}
