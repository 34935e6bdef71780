namespace BrareVan.Communication.Pipes.Common;

using System;
using System.Threading;
using System.Threading.Tasks;

internal static class TaskExtensions
{
    /// <summary>
    /// Starts every transform at once; the tasks run concurrently, not one after another.
    /// </summary>
    internal static Task<Tresult>[] AsTasks<T, Tresult>(this T[] values, Func<T, CancellationToken, Task<Tresult>> transformAsync, CancellationToken ct)
    {
        var len = values.Length;

        var tasks = new Task<Tresult>[len];

        for (int i = 0; i < len; i++)
        {
            tasks[i] = transformAsync(values[i], ct);
        }

        return tasks;
    }

    /// <summary>
    /// Interleave tasks in such a way that order is preserved in terms of continuation callbacks
    /// but each task is fully completed and its result can be processed.
    /// </summary>
    /// <typeparam name="T">Resulted boxed type.</typeparam>
    /// <param name="tasks">Tasks on which continuations need to be ordered.</param>
    /// <returns>Returns array of tasks that have preserved order of continuations but each task itself is fully completed.</returns>
    public static Task<T>[] Interleaved<T>(
        this Task<T>[] tasks,
        CancellationToken cancellationToken = default)
    {
        // Bucket i receives whichever task completes i-th, so results come out in completion
        // order, not input order.
        var buckets = new TaskCompletionSource<T>[tasks.Length];

        Task<T>[] results = new Task<T>[buckets.Length];
        for (int i = 0; i < buckets.Length; i++)
        {
            // Asynchronous continuations keep awaiters of a bucket from running inline inside the
            // continuation below.
            buckets[i] = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            results[i] = buckets[i].Task;
        }

        int nextTaskIndex = -1;
        Action<Task<T>> continuation = completed =>
        {
            // This call returns a unique index of task that has just completed.
            var bucket = buckets[Interlocked.Increment(ref nextTaskIndex)];
            if (completed.IsCanceled)
            {
                // The reported cancellation token is the caller's, not the one the source task was
                // cancelled with.
                bucket.TrySetCanceled(cancellationToken);
            }
            else if (completed.IsFaulted)
            {
                bucket.TrySetException(completed.Exception.InnerExceptions);
            }
            else
            {
                bucket.TrySetResult(completed.Result);
            }
        };

        // By running continuations synchronously we ensure that order of tasks is preserved
        foreach (var task in tasks)
        {
            _ = task.ContinueWith(continuation, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        }

        return results;
    }
}
