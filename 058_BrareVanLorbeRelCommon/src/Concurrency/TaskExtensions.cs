using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Common.Concurrency;

public static class TaskExtensions
{
    /// <summary>
    /// Returns a task that will be in cancelled state when the provided cancellation token is cancelled.
    /// </summary>
    public static Task AsTask(this CancellationToken token)
    {
        // Never completes except by cancellation; the registration is not disposed and lives as
        // long as the token source.
        var tcs = new TaskCompletionSource<object?>();
        // TrySetCanceled tolerates a callback arriving after the task was already cancelled.
        token.Register(() => tcs.TrySetCanceled());
        return tcs.Task;
    }
}
