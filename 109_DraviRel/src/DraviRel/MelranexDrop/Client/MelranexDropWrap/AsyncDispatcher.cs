/*
 * Runs submitted work one item at a time, in submission order, on a single dedicated background
 * thread. InvokeAsync wraps each delegate so that its result or exception lands in a
 * TaskCompletionSource, queues the wrapper, and returns that source's task to the caller. The
 * worker thread takes each wrapper and blocks until it finishes before taking the next. Start
 * creates the queue, the thread and a once-per-second counter log. Stop closes the queue to new
 * items, waits for the worker to drain it and clears the running flag, which also ends the log
 * loop.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace DraviRel.MelranexDrop.Client.MelranexDropWrap
{
    /// <summary>
    /// Dispatcher which offloads processing of
    /// submitted task on a separate background thread by using increasing delegation<br/>
    /// (processing in thread of the dispatcher object runtime rather than submitting thread).<br/>
    /// </summary>
    public class AsyncDispatcher
    {
        private readonly TimeSpan _tasksReportInterval = TimeSpan.FromSeconds(1);

        private BlockingCollection<Func<Task>> _taskQueue;

        private Thread _workerThread;

        private bool _isRunning;

        private int _tasksAddedSinceLastReport;

        private int _tasksProcessedSinceLastReport;

        public string Name { get; }

        public Action<Exception> OnError { get; set; } = _ => { };

        public Action<string> OnLog { get; set; } = _ => { };

        public AsyncDispatcher() : this("AsyncDispatcher")
        {
        }

        public AsyncDispatcher(string name) : this(name, false)
        {
        }

        public AsyncDispatcher(string name, bool startImmediately)
        {
            Name = name;
            if (startImmediately) {
                Start();
            }
        }

        public void Start()
        {
            // Repeated Start calls are ignored while running. After a Stop, Start builds a fresh
            // queue and thread, because a completed BlockingCollection cannot take new items.
            if (_isRunning) {
                return;
            }

            _isRunning = true;
            _workerThread = new Thread(ProcessQueueTasks) {
                IsBackground = true,
                Name = Name,
            };
            _taskQueue = new BlockingCollection<Func<Task>>();
            _workerThread.Start();
            StartPeriodicLogging();
        }

        public void Stop() => Stop(Timeout.InfiniteTimeSpan);

        public void Stop(TimeSpan timeout)
        {
            if (!_isRunning) {
                return;
            }

            // Once adding is complete, the worker still drains queued items, and TryTake returns
            // false only when the queue is empty.
            _taskQueue.CompleteAdding();
            // If the worker does not finish within the timeout, the thread is aborted where the
            // runtime supports it, otherwise left to finish on its own.
            if (_workerThread?.Join(timeout) == false) {
                try {
                    _workerThread.Abort();
                }
                catch (PlatformNotSupportedException) {
                    OnLog($"[{Name}]. Worker thread did not finish within the timeout.");
                }
            }

            _isRunning = false;
        }

        public Task InvokeAsync(Action task) => InvokeAsync(() =>
        {
            task();
            return Task.CompletedTask;
        });

        public Task<T> InvokeAsync<T>(Func<T> task) => InvokeAsync(() => Task.FromResult(task()));

        public Task<T> InvokeAsync<T>(Func<Task<T>> task)
        {
            // If Start was never called, _taskQueue is null and _isRunning is false, so the call
            // lands here. Rejections come back as a faulted task, not a thrown exception.
            if (!_isRunning || (_taskQueue?.IsAddingCompleted ?? false)) {
                const string message = "Dispatcher is stopped. Task discarded.";
                OnLog(message);
                return Task.FromException<T>(new InvalidOperationException(message));
            }

            Interlocked.Increment(ref _tasksAddedSinceLastReport);
            // RunContinuationsAsynchronously keeps callers' awaits from resuming on the worker
            // thread, which would otherwise stall the queue.
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);

            _taskQueue?.Add(async () =>
            {
                try {
                    var result = await task();
                    tcs.SetResult(result);
                }
                catch (Exception ex) {
                    // Exceptions from the delegate go to the caller's task, so OnError does not
                    // see them.
                    tcs.SetException(ex);
                }
                finally {
                    Interlocked.Increment(ref _tasksProcessedSinceLastReport);
                }
            });
            return tcs.Task;
        }

        private void ProcessQueueTasks()
        {
            while (_isRunning || !_taskQueue.IsCompleted) {
                // With an infinite timeout, TryTake blocks until an item arrives, or returns false
                // once the queue is completed and empty. That ends the loop.
                if (!_taskQueue.TryTake(out Func<Task> task, Timeout.InfiniteTimeSpan)) {
                    break;
                }

                try {
                    // Wait blocks the worker until the wrapper finishes, so async work is not
                    // overlapped with the next queued item.
                    task().Wait();
                }
                catch (ThreadAbortException) {
                    OnLog("Dispatcher is stopped. Task can't be invoked anymore.");
                }
                catch (Exception ex) {
                    OnError(ex);
                }
            }
        }

        private void StartPeriodicLogging() => Task.Run(async () =>
        {
            while (_isRunning) {
                // Exchange reads and resets each counter in one atomic step. For example, 3 adds
                // and 2 completions in one interval log "added: 3, processed: 2", and the next
                // interval starts from zero.
                var tasksAdded = Interlocked.Exchange(ref _tasksAddedSinceLastReport, 0);
                var tasksProcessed = Interlocked.Exchange(ref _tasksProcessedSinceLastReport, 0);
                var tasksInQueue = _taskQueue?.Count ?? 0;

                // Idle intervals, with no adds, no completions and an empty queue, produce no log
                // line.
                if (tasksAdded != 0 || tasksProcessed != 0 || tasksInQueue != 0) {
                    OnLog?.Invoke(
                        $"[{Name}]. Tasks added: {tasksAdded}, processed: {tasksProcessed}, currently in queue: {tasksInQueue}");
                }

                await Task.Delay(_tasksReportInterval);
            }
        });
    }
}
