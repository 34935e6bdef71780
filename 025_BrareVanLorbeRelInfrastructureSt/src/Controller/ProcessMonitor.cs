using System;
using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.States.Processes.Interfaces;

namespace BrareVan.LorbeRel.Infrastructure.States.Processes.Controller;

/// <summary>
/// Tracks other processes through named pipes: a connected client pipe stays open until the
/// target's pipe server goes away, and the disconnect is reported to the registered notifier.
/// </summary>
internal sealed class ProcessMonitor : IProcessMonitor, IDisposable, IAsyncDisposable
{
    /// <summary>
    /// Holds one disconnect-watching task per PID; an entry is removed when its watch ends, so a
    /// later call can start monitoring that PID again.
    /// </summary>
    private readonly ConcurrentDictionary<int, Task>
        _monitoredProcesses = new(); //helper map for safe disposing

    private readonly CancellationTokenSource _cts = new();
    private Task _acceptConnectionsTask = null!;

    private volatile bool _isDisposed;
    private IProcessAwaiterNotifier? _instanceToNotify;
    private readonly int _pid = Environment.ProcessId;
    private readonly object _lock = new();
    private readonly ILogger<ProcessMonitor> _logger;

    public ProcessMonitor(ILogger<ProcessMonitor> logger)
    {
        _logger = logger;
    }

    public void RegisterNotifier(IProcessAwaiterNotifier instanceToNotify)
    {
        _instanceToNotify = instanceToNotify;
    }

    public void RegisterSelf()
    {
        _acceptConnectionsTask = AcceptConnectionsAsync(_cts.Token);
    }

    private async Task AcceptConnectionsAsync(CancellationToken token)
    {
        await NamedPipesLogic.RunNamedServer(_pid, token);
    }

    public bool IsProcessRunning(int targetPid, string shortAppName)
    {
        ArgumentException.ThrowIfNullOrEmpty(shortAppName);
        // A notifier must be registered before monitoring starts, otherwise stopped processes
        // could not be reported.
        ArgumentNullException.ThrowIfNull(_instanceToNotify);

        if (targetPid == _pid) //our own process is always running
        {
            return true;
        }

        return TryMonitorProcessByPipe(targetPid, shortAppName);
    }

    private bool TryMonitorProcessByPipe(int targetPid, string shortAppName)
    {
        // Returning true here means the PID is already being watched, not that its liveness was
        // checked again.
        if (
            _monitoredProcesses
                .ContainsKey(targetPid)) //fast check out of lock, to avoid excessive locking in case it already exists
        {
            return true;
        }

        lock (_lock) //lock for start of threads on waiting for process to stop
        {
            // Checked under the same lock as BeginDispose, so no new watch can start after
            // disposal has begun.
            if (_isDisposed)
            {
                return false;
            }

            if (
                _monitoredProcesses.ContainsKey(targetPid)) //double check for existence in case of multithreaded access
            {
                return true;
            }

            // Uses the same naming as the pipe server in RegisterSelf, so processes can find each
            // other's pipes by PID.
            var pipeName = NamedPipesLogic.FormatPipeName(targetPid);
            try
            {
                //we will use this to detect a process exit when pipe has a disconnect
                var clientStream = new NamedPipeClientStream(".", pipeName,
                    PipeDirection.InOut, PipeOptions.Asynchronous);

                try
                {
                    // 100 ms connect time is okay as this is a local pipe, we expect the server to
                    // respond to us in an instant.
                    clientStream.Connect(TimeSpan.FromMilliseconds(100));
                    // The task may finish and remove its own entry before TryAdd runs; TryAdd
                    // would then leave a finished task in the map, which makes later calls return
                    // true for that PID.
                    var task = WaitForPipeDisconnect(targetPid, shortAppName, clientStream, _cts.Token);
                    _monitoredProcesses.TryAdd(targetPid, task);

                    _logger.LogDebug(
                        "Started pipe monitor for '{shortAppName}' (PID: {targetPid}) on pipe '{pipeName}'.",
                        shortAppName, targetPid, pipeName);

                    return true;
                }
                catch (TimeoutException)
                {
                    // No server answered the pipe within the connect timeout: the process likely hasn't created the pipe yet.
                    _logger.LogDebug(
                        "Could not connect to monitor pipe '{pipeName}' for '{shortAppName}' (PID: {targetPid}) within the timeout; not monitored on this attempt.",
                        pipeName, shortAppName, targetPid);

                    // False here means "not monitored yet", so the caller may retry once the
                    // target has created its pipe.
                    return false;
                }
                catch (Exception e)
                {
                    //connecting to the pipe failed
                    _logger.LogWarning(e,
                        "Could not connect to monitor pipe '{pipeName}' for '{shortAppName}' (PID: {targetPid}); process will NOT be monitored.",
                        pipeName, shortAppName, targetPid);

                    return false;
                }
                finally
                {
                    // A connected stream belongs to the watching task, which disposes it; only a
                    // stream that failed to connect is disposed here.
                    if (!clientStream.IsConnected)
                    {
                        //connection attempt failed - we don't own the stream, so we dispose it here
                        clientStream.Dispose();
                    }
                    //when connected, ownership is transferred to WaitForPipeDisconnect task which disposes it
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning(e,
                    "Failed to create monitor pipe client for '{shortAppName}' (PID: {targetPid}).",
                    shortAppName, targetPid);

                return false;
            }
        }
    }

    private async Task WaitForPipeDisconnect(int targetPid, string shortAppName,
        NamedPipeClientStream clientStream, CancellationToken ct)
    {
        using (clientStream)
        {
            _logger.LogDebug("Watching '{shortAppName}' (PID: {targetPid}) for disconnect.",
                shortAppName, targetPid);

            try
            {
                // A one-byte read never completes with data in normal use; it ends only on
                // disconnect, error or cancellation.
                var dummyBuffer = new byte[1];
                await clientStream
                    // read should be blocked "forever"... until the target process exits
                    // and its pipe server goes away, or monitoring is cancelled
                    .ReadAsync(dummyBuffer, ct)
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                _logger.LogDebug(e,
                    "Read on monitor pipe for '{shortAppName}' (PID: {targetPid}) ended.",
                    shortAppName, targetPid);
            }
            finally
            {
                _monitoredProcesses.TryRemove(targetPid, out _);

                // Cancellation comes only from disposal, so a read ended by shutdown is not
                // reported as a process stop.
                if (ct.IsCancellationRequested)
                {
                    _logger.LogDebug(
                        "NOT reporting '{shortAppName}' (PID: {targetPid}) as stopped: monitor is shutting down (cancellation requested).",
                        shortAppName, targetPid);
                }
                else
                {
                    _logger.LogDebug(
                        "Detected '{shortAppName}' (PID: {targetPid}) pipe disconnect; reporting process as stopped.",
                        shortAppName, targetPid);

                    _instanceToNotify?.ProcessIsStopped(targetPid, shortAppName);
                }
            }
        }
    }

    public void Dispose()
    {
        if (!BeginDispose())
        {
            return;
        }

        // Cancels every pending read and the pipe server but does not wait for them; DisposeAsync
        // waits for them.
        _cts.Cancel();
        _cts.Dispose();

        _monitoredProcesses.Clear();
    }

    public async ValueTask DisposeAsync()
    {
        if (!BeginDispose())
        {
            return;
        }

        await _cts.CancelAsync().ConfigureAwait(false);
        // Faults and cancellations are swallowed so that one failed task cannot stop the rest of
        // the shutdown.
        await AwaitSafely(_acceptConnectionsTask).ConfigureAwait(false);
        // Values is a snapshot, so watches that remove themselves while being awaited do not
        // affect the wait.
        await AwaitSafely(Task.WhenAll(_monitoredProcesses.Values)).ConfigureAwait(false);

        _cts.Dispose();

        _monitoredProcesses.Clear();
    }

    /// <summary>
    /// Returns true only for the first caller, so Dispose and DisposeAsync run their cleanup once
    /// in total.
    /// </summary>
    private bool BeginDispose()
    {
        lock (_lock)
        {
            if (_isDisposed)
            {
                return false;
            }

            _isDisposed = true;
            return true;
        }
    }

    private static async Task AwaitSafely(Task task)
    {
        // Handles the case where RegisterSelf was never called and the server task is still null.
        if (task is null)
        {
            return;
        }

        try
        {
            await task.ConfigureAwait(false);
        }
        catch
        {
            // ignore
        }
    }
}
