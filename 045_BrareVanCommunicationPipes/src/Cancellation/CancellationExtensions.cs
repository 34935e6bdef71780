/*
 * Cancellation helpers: one links a token to a deadline, the other cancels a source and returns
 * the outcome as a value instead of throwing.
 */
using System.Threading.Tasks.Sources;

namespace BrareVan.Communication.Pipes.Cancellation;

internal static class CancellationExtensions
{
    internal static CancellationTokenSource WithTimeout(this CancellationToken token, TimeSpan timeout)
    {
        var cts = CancellationTokenSource.CreateLinkedTokenSource(token);
        // The linked source fires when either the caller's token or this delay fires, and the
        // caller must dispose it.
        cts.CancelAfter(timeout);
        return cts;
    }

    internal static CancelResult TryCancel(this CancellationTokenSource cts)
    {
        try
        {
            cts.Cancel();
            return CancelResult.Ok;
        }
        catch (ObjectDisposedException)
        {
            return CancelResult.AlreadyDisposed;
        }
        catch (AggregateException)
        {
            // Cancel surfaces exceptions thrown by registered callbacks as an AggregateException.
            return CancelResult.DirtyRegistration;
        }
    }
}
