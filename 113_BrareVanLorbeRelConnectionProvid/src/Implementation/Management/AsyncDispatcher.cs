/*
 * Runs queued work items one at a time, in order, on a single dedicated background thread, and
 * hands each caller a task for that item's result. Start creates the thread and a fresh queue and
 * begins a once-per-second load report. InvokeAsync wraps the caller's delegate so that its
 * outcome completes a TaskCompletionSource, and the worker takes each wrapper and blocks until it
 * finishes. Stop closes the queue to new work, lets the worker drain what is already queued, and
 * waits for it up to the given timeout. The running flag and two counters are shared by callers,
 * the worker and the report loop.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

using BrareVan.LorbeRel.Connection.Telio.Management;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Management;

public class AsyncDispatcher : IAsyncDispatcher
{
    /// <summary>
    /// Default no-op handlers let the dispatcher call these without null checks when nothing is
    /// attached.
    /// </summary>
    public Action<Exception> OnError { get; set; } = _ => { };
    public Action<string> OnLog { get; set; } = _ => { };
    public string Name { get; }

    private readonly TimeSpan _tasksReportInterval = TimeSpan.FromSeconds(1);

    private BlockingCollection<Func<Task>>? _taskQueue;
    private Thread? _workerThread;
    private bool _isRunning;
    /// <summary>
    /// Both counters are reset to zero by each report and incremented with Interlocked, because
    /// callers and the worker touch them from different threads.
    /// </summary>
    private int _tasksAddedSinceLastReport;
    private int _tasksProcessedSinceLastReport;

    public AsyncDispatcher()
        : this("AsyncDispatcher") { }

    public AsyncDispatcher(string name)
        : this(name, false) { }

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

        // A new queue is made on each Start, so a dispatcher that was stopped accepts work again
        // after it restarts.
        _taskQueue = [];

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

        // Closing the queue makes the worker's TryTake return false once the remaining items are
        // drained, which ends its loop.
        _taskQueue!.CompleteAdding();

        if (_workerThread?.Join(timeout) == false)
        {
            try
            {
                // Thread.Abort throws PlatformNotSupportedException on .NET Core and later, so
                // there the timeout is only logged and the worker keeps running.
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
        return InvokeAsync(() =>
        {
            task();
            return Task.CompletedTask;
        });
    }

    public Task<T> InvokeAsync<T>(Func<T> task)
    {
        return InvokeAsync(() => { return Task.FromResult(task()); });
    }

    public Task<T> InvokeAsync<T>(Func<Task<T>> task)
    {
        // Work is also rejected after CompleteAdding, so a call made while Stop is in progress
        // gets a faulted task instead of an exception from Add.
        if (!_isRunning || (_taskQueue?.IsAddingCompleted ?? false))
        {
            var message = "Dispatcher is stopped. Task discarded.";
            OnLog(message);
            return Task.FromException<T>(new InvalidOperationException(message));
        }

        Interlocked.Increment(ref _tasksAddedSinceLastReport);

        // Continuations run asynchronously so that an awaiting caller's code does not run on the
        // worker thread and hold it up.
        var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);

        _taskQueue?.Add(async () =>
        {
            try
            {
                T result = await task();
                tcs.SetResult(result);
            }
            catch (ThreadAbortException)
            {
                OnLog("Dispatcher is stopped. Task can't be invoked anymore.");
            }
            catch (Exception ex)
            {
                tcs.SetException(ex);
            }
            finally
            {
                Interlocked.Increment(ref _tasksProcessedSinceLastReport);
            }
        });

        return tcs.Task;
    }

    private void ProcessQueueTasks()
    {
        // TryTake with an infinite timeout blocks until an item arrives or the queue is completed
        // and empty, and it returns false only in the latter case.
        while (_isRunning || !_taskQueue!.IsCompleted)
        {
            if (!_taskQueue!.TryTake(out var task, Timeout.Infinite))
            {
                break;
            }

            try
            {
                // Wait blocks the worker until the item, including its awaits, finishes, so items
                // never overlap.
                task().Wait();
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
                // Example: if 3 items were added and 2 processed in the last second, with 1 still
                // queued, those three numbers are logged and both counters start again from 0. An
                // idle second logs nothing.
                var addedSinceLastReport = Interlocked.Exchange(ref _tasksAddedSinceLastReport, 0);
                var processedSinceLastReport = Interlocked.Exchange(ref _tasksProcessedSinceLastReport, 0);
                var currentCount = _taskQueue?.Count ?? 0;

                if (addedSinceLastReport != 0 || processedSinceLastReport != 0 || currentCount != 0)
                {
                    OnLog?.Invoke($"[{Name}]. Tasks added: {addedSinceLastReport}, processed: {processedSinceLastReport}, currently in queue: {currentCount}");
                }

                await Task.Delay(_tasksReportInterval).ConfigureAwait(false);
            }
        });
    }
}
