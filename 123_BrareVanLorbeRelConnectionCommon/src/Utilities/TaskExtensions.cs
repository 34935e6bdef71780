/*
 * Lets a caller stop waiting on a task once a token is cancelled. The returned task becomes
 * cancelled while the original task keeps running.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Common.Utilities;

internal static class TaskExtensions
{
    public static Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
    {
        // A task that has already completed is returned as it is, so the token is ignored for it.
        if (task.IsCompleted)
        {
            return task;
        }

        return task.ContinueWith(completedTask => completedTask.GetAwaiter().GetResult(),
            cancellationToken,
            TaskContinuationOptions.ExecuteSynchronously,
            TaskScheduler.Default);
    }
}
