/*
 * Runs queued work one item at a time on a single background thread and hands each caller a task
 * that completes with that item's result or exception. Start creates the queue, the worker thread
 * and a logging loop that reports counters about once a second. InvokeAsync must follow Start,
 * because until then work is rejected. Stop marks the queue complete, waits for the worker to
 * drain it, and tries to abort the worker if the timeout runs out.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;

namespace BrareVan.LorbeRel.Connection.Telio.Management;

public class AsyncDispatcher : IAsyncDispatcher
{
    public string Name { get; }
    public Action<Exception> OnError { get; set; } = _ => { };
    public Action<string> OnLog { get; set; } = _ => { };

    /// <summary>
    /// Null until the first Start, and each Start creates a new queue.
    /// </summary>
    private BlockingCollection<Func<Task>> _taskQueue;
    private Thread _workerThread;
    /// <summary>
    /// Guards Start and Stop against repeated calls, and keeps the worker and logging loops going
    /// while true.
    /// </summary>
    private bool _isRunning;
    /// <summary>
    /// Both counters are swapped back to zero at each report, so 3 adds and 2 completions within
    /// one interval log "added: 3, processed: 2".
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
        if (_isRunning)
        {
            return;
        }

        _isRunning = true;

        _workerThread = new Thread(ProcessQueueTasks)
        {
            IsBackground = true,
            Name = Name
        };

        // The queue is created before the thread starts, so the worker's first read of it is not
        // null.
        _taskQueue = new BlockingCollection<Func<Task>>();
        _workerThread.Start();

        StartPeriodicLogging();
    }

    public void Stop()
    {
        Stop(Timeout.InfiniteTimeSpan);
    }

    public void Stop(TimeSpan timeout)
    {
        if (!_isRunning)
        {
            return;
        }

        // After CompleteAdding, TryTake returns false once the queue is empty, so the worker
        // finishes the remaining items and then exits.
        _taskQueue.CompleteAdding();
        // The result is false only when the timeout passed, and null when no worker exists; the
        // parameterless Stop waits with no limit.
        var stopped = _workerThread?.Join(timeout);
        if (stopped == false)
        {
            try
            {
                // On runtimes where Abort throws PlatformNotSupportedException, only a log line is
                // written and the worker keeps running.
                _workerThread.Abort();
            }
            catch (PlatformNotSupportedException)
            {
                OnLog($"[{Name}]. Worker thread did not finish within the timeout.");
            }
        }

        _isRunning = false;
    }

    public Task InvokeAsync(Action task)
    {
        // Wraps the action so it runs inside the queued closure; an exception it throws faults the
        // returned task.
        return InvokeAsync<Task>(() =>
        {
            task();
            return Task.CompletedTask;
        });
    }

    public Task<T> InvokeAsync<T>(Func<T> task)
    {
        // task() is called inside the queued closure, so its synchronous exceptions are caught
        // there rather than thrown to the caller.
        return InvokeAsync<T>(() => Task.FromResult<T>(task()));
    }

    public Task<T> InvokeAsync<T>(Func<Task<T>> task)
    {
        // A rejected call gets back a faulted task instead of an exception thrown at the call
        // site.
        if (!_isRunning || _taskQueue?.IsAddingCompleted == true)
        {
            const string message = "Dispatcher is stopped. Task discarded.";
            OnLog(message);
            return Task.FromException<T>(new InvalidOperationException(message));
        }

        Interlocked.Increment(ref _tasksAddedSinceLastReport);

        // Caller continuations run off the worker thread, so they cannot hold up later queue
        // items.
        var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        _taskQueue?.Add(async () =>
        {
            try
            {
                var result = await task();
                tcs.SetResult(result);
            }
            catch (ThreadAbortException)
            {
                OnLog("Dispatcher is stopped. Task can't be invoked anymore.");
            }
            catch (Exception e)
            {
                tcs.SetException(e);
            }
            finally
            {
                // Counts every item that finishes, whether it succeeded or failed.
                Interlocked.Increment(ref _tasksProcessedSinceLastReport);
            }
        });

        return tcs.Task;
    }

    private void ProcessQueueTasks()
    {
        while (_isRunning || !_taskQueue.IsCompleted)
        {
            if (!_taskQueue.TryTake(out var next, Timeout.InfiniteTimeSpan))
            {
                break;
            }

            try
            {
                // Blocking on each item keeps async work strictly sequential and in queue order,
                // with no overlap between items.
                next().Wait();
            }
            catch (Exception e)
            {
                // The loop continues after any exception that escapes an item's own handling.
                OnError(e);
            }
        }
    }

    private void StartPeriodicLogging()
    {
        Task.Run(async () =>
        {
            while (_isRunning)
            {
                var taskAdded = Interlocked.Exchange(ref _tasksAddedSinceLastReport, 0);
                var tasksProcessed = Interlocked.Exchange(ref _tasksProcessedSinceLastReport, 0);
                var tasksInQueue = _taskQueue?.Count ?? 0;

                // Quiet intervals, with nothing added, processed or queued, produce no log line.
                if (taskAdded != 0 || tasksProcessed != 0 || tasksInQueue != 0)
                {
                    OnLog?.Invoke($"[{Name}]. Tasks added: {taskAdded}, processed: {tasksProcessed}, currently in queue: {tasksInQueue}");
                }
                await Task.Delay(_tasksReportInterval);
            }
        });
    }
}
