using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;

namespace BrareVan.LorbeRel.JalnoTec.Internal;

/// <summary>
/// Runs a synchronous native call off the caller's thread task, with cancellation.
/// </summary>
internal static class FfiOffload
{
    /// <summary>
    /// Run <paramref name="operation"/> on a thread-pool task and wait for it, against
    /// <paramref name="ct"/>. If cancellation wins the race, the native call keeps running to
    /// completion on the thread-pool thread and the caller's thread is free immediately.
    /// </summary>
    public static async Task<T> RunAsync<T>(Func<T> operation, ILogger logger, CancellationToken ct)
    {
        // CancellationToken.None keeps the native call from being skipped once queued, so
        // cancellation only abandons the wait, never the work.
        var task = Task.Run(operation, CancellationToken.None);

        try
        {
            return await task.WaitAsync(ct).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // The abandoned result is disposed off-thread once the native call completes.
            DisposeWhenAbandoned(task).SafeIgnore(logger);
            throw;
        }
    }

    private static async Task DisposeWhenAbandoned<T>(Task<T> abandoned)
    {
        var result = await abandoned.ConfigureAwait(false);

        // A result that is not disposable is simply dropped.
        if (result is IDisposable disposable)
        {
            disposable.Dispose();
        }
    }
}
