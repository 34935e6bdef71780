/*
 * Lets a caller stop waiting when a token fires. A finished task is returned as is. An unfinished
 * one gets a continuation that becomes cancelled at once while the original keeps running.
 * Otherwise the continuation rethrows the original exception via GetResult, not an
 * AggregateException.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Liberation.Vpn.Utilities
{
    internal static class TaskExtensions
    {
        public static Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
        {
            return task.IsCompleted
                ? task
                : task.ContinueWith(
                    completedTask => completedTask.GetAwaiter().GetResult(),
                    cancellationToken,
                    TaskContinuationOptions.ExecuteSynchronously,
                    TaskScheduler.Default);
        }
    }
}
