/*
 * Runs submitted work one item at a time on a dedicated background thread and gives each caller a
 * task that completes with the item's result or exception. Start creates the queue, the
 * cancellation source and the worker thread, and starts a counter report that runs once a second.
 * Every InvokeAsync overload ends in the Func<Task<T>> form, which wraps the work with a
 * TaskCompletionSource and enqueues it. Stop closes the queue and waits for the worker to drain
 * it; if the wait times out, it cancels the token, so the item in progress is abandoned and the
 * remaining items fail. Callers, the worker and the report loop share the counters through
 * Interlocked operations.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.MelranexDrop.MelranexDropWrap
{
    public class AsyncDispatcher
    {
        public string Name { get; }

        /// <summary>
        /// Recreated by every Start. The worker, InvokeAsync and the report loop all read it, so it
        /// must be assigned before the worker thread starts.
        /// </summary>
        private BlockingCollection<Func<Task>>? _taskQueue;
        private Thread? _workerThread;
        /// <summary>
        /// Set by Start and cleared only at the end of Stop. It gates InvokeAsync, keeps the report
        /// loop alive and helps keep the worker looping.
        /// </summary>
        private bool _isRunning;
        private CancellationTokenSource? _cancellationTokenSource;

        /// <summary>
        /// Counts since the last report. The report loop swaps both back to zero each interval, so
        /// each logged figure covers about one interval.
        /// </summary>
        private int _tasksAddedSinceLastReport;
        private int _tasksProcessedSinceLastReport;
        private readonly TimeSpan _tasksReportInterval = TimeSpan.FromSeconds(1);

        public AsyncDispatcher() : this("AsyncDispatcher")
        {
        }

        public AsyncDispatcher(string name) : this(name, false)
        {
        }

        /// <summary>
        /// Receives exceptions caught by the worker loop around an item. It and OnLog default to
        /// no-ops, so callers need not set them.
        /// </summary>
        public Action<Exception> OnError { get; set; } = _ => { };

        public Action<string> OnLog { get; set; } = _ => { };

        /// <summary>
        /// With startImmediately false, every InvokeAsync call gets a faulted task until Start is
        /// called.
        /// </summary>
        public AsyncDispatcher(string name, bool startImmediately)
        {
            Name = name;
            if (startImmediately)
            {
                Start();
            }
        }

        public void Start()
        {
            // A second Start while running is ignored, so the existing queue and thread are kept.
            if (_isRunning)
            {
                return;
            }

            _cancellationTokenSource = new CancellationTokenSource();

            _isRunning = true;
            // The lambda reads the _cancellationTokenSource field when the thread begins, which is
            // why the source is created first.
            _workerThread = new Thread(() => ProcessQueueTasks(_cancellationTokenSource.Token))
            {
                IsBackground = true,
                Name = Name,
            };
            // Assigned before the thread starts because ProcessQueueTasks dereferences _taskQueue
            // at once.
            _taskQueue = new BlockingCollection<Func<Task>>();
            _workerThread.Start();
            StartPeriodicLogging();
        }

        public void Stop()
        {
            Stop(TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// After CompleteAdding, the worker keeps taking queued items and exits once the queue is
        /// empty; Join waits up to timeout for that. Only on timeout is the token cancelled: the
        /// running item's Wait throws and is logged, and each item still queued then fails its
        /// caller's task with OperationCanceledException.
        /// </summary>
        public void Stop(TimeSpan timeout)
        {
            if (_isRunning == false)
            {
                return;
            }

            _taskQueue!.CompleteAdding();

            if (_workerThread?.Join(timeout) == false)
            {
                _cancellationTokenSource?.Cancel();
            }

            _isRunning = false;
        }

        public Task InvokeAsync(Action task)
        {
            // Resolves to the Func<T> overload with T = Task, so the returned task is a Task<Task>
            // that completes once the action has run on the worker.
            return InvokeAsync<Task>(() =>
            {
                task();
                return Task.CompletedTask;
            });
        }

        public Task<T> InvokeAsync<T>(Func<T> task)
        {
            // task() is not called here. The wrapper runs it on the worker when its turn comes,
            // and an exception it throws faults the caller's task.
            return InvokeAsync(() => Task.FromResult(task()));
        }

        public Task<T> InvokeAsync<T>(Func<Task<T>> task)
        {
            // Also rejects calls made after Stop has begun. The caller gets a faulted task rather
            // than a thrown exception.
            if (_isRunning == false || _taskQueue?.IsAddingCompleted == true)
            {
                OnLog("Dispatcher is stopped. Task discarded.");
                return Task.FromException<T>(new InvalidOperationException("Dispatcher is stopped. Task discarded."));
            }

            Interlocked.Increment(ref _tasksAddedSinceLastReport);

            var tcs = new TaskCompletionSource<T>();
            // The token comes from the source current at enqueue time, so a later Cancel from Stop
            // reaches items already queued.
            var cancellationToken = _cancellationTokenSource!.Token;
            _taskQueue?.Add(async () =>
            {
                try
                {
                    // Items still queued when Stop cancels fail here instead of running beside
                    // the item that did not finish.
                    cancellationToken.ThrowIfCancellationRequested();
                    var result = await task();
                    tcs.SetResult(result);
                }
                catch (Exception ex)
                {
                    // Errors from the work, cancellation included, go to the caller's task rather
                    // than to OnError.
                    tcs.SetException(ex);
                }
                finally
                {
                    // Counted as processed whether the item succeeded, failed or was cancelled.
                    Interlocked.Increment(ref _tasksProcessedSinceLastReport);
                }
            });
            return tcs.Task;
        }

        private void ProcessQueueTasks(CancellationToken cancellationToken)
        {
            var taskQueue = _taskQueue!;
            // Keeps going after _isRunning is cleared, until the queue is both closed and empty.
            while (_isRunning || !taskQueue.IsCompleted)
            {
                // this method waits for task available in the queue
                if (taskQueue.TryTake(out var result, Timeout.InfiniteTimeSpan) == false)
                {
                    // With an infinite timeout, TryTake returns false only once CompleteAdding has
                    // been called and the queue is empty.
                    OnLog($"[{Name}] Dispatcher is stopped.");
                    return;
                }
                try
                {
                    // Blocking on the item's task keeps items strictly one after another, even
                    // when the work awaits and resumes elsewhere. Passing the token lets a cancel
                    // from Stop release the worker from a long item.
                    result().Wait(cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    OnLog($"[{Name}] Dispatcher is stopped. Task can't be invoked anymore.");
                }
                catch (Exception ex)
                {
                    OnError(ex);
                }
            }
        }

        private void StartPeriodicLogging()
        {
            _ = Task.Run(async () =>
            {
                while (_isRunning)
                {
                    var added = Interlocked.Exchange(ref _tasksAddedSinceLastReport, 0);
                    var processed = Interlocked.Exchange(ref _tasksProcessedSinceLastReport, 0);
                    var queueSize = _taskQueue?.Count ?? 0;

                    // Intervals with nothing added, processed or queued produce no log line.
                    if (added != 0 || processed != 0 || queueSize != 0)
                    {
                        OnLog($"[{Name}]. Tasks added: {added}, processed: {processed}, currently in queue: {queueSize}");
                    }

                    await Task.Delay(_tasksReportInterval);
                }
            });
        }
    }
}
