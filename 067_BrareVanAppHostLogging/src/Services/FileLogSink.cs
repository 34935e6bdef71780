using Microsoft.Extensions.Logging;
using BrareVan.AppHost.Logging.Abstract;
using BrareVan.AppHost.Logging.IO;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.AppHost.Logging.Services;

/// <summary>
/// Callers only enqueue; one background task at a time drains the queue into the file. Dispose writes
/// out what is still queued.
/// </summary>
internal class FileLogSink : ILogSink, IDisposable
{
    private readonly string _filePath;
    private readonly ConcurrentQueue<LogQueueItem> _queue;
    private readonly object _lock;
    private Task _queueTask;

    public FileLogSink(string filePath)
    {
        _filePath = filePath;
        _queue = new();
        _lock = new();
    }

    public void WriteLog(LogLevel level, string source, string message)
    {
        _queue.Enqueue(new LogQueueItem(level, source, message));
        ProcessQueue();
    }

    private void ProcessQueue()
    {
        // The unlocked check skips the lock when a drain is already running; it is repeated under
        // the lock.
        if (_queueTask != null) return;

        lock (_lock)
        {
            if (_queueTask != null) return;

            // The continuation clears the task so that a later write starts a new drain.
            _queueTask = Task.Run(RunQueue)
                .ContinueWith(FinalizeQueue);
        }
    }

    private void FinalizeQueue(Task queueTask)
    {
        _ = queueTask.IsFaulted;

        lock (_lock)
        {
            _queueTask = null;
        }

        // A line queued after the drain's last dequeue starts the next drain.
        if (!queueTask.IsFaulted && !_queue.IsEmpty)
        {
            ProcessQueue();
        }
    }

    public void Dispose()
    {
        // The running drain is waited for (it may start one more for late lines), then what is left is
        // drained once more.
        for (var pass = 0; pass < 2; pass++)
        {
            ProcessQueue();
            Volatile.Read(ref _queueTask)?.Wait();
        }
    }

    private async Task RunQueue()
    {
        // Returns before the folder or file is touched when nothing is queued.
        if (_queue.IsEmpty)
        {
            return;
        }

        EnsureDirectoryExists();

        // The file is opened once per drain and closed after the queue runs empty.
        await using var writer = new AsyncFileWriter(_filePath);

        while (_queue.TryDequeue(out var queueItem))
        {
            await writer.WriteLine(FormatQueueItem(queueItem));
        }
    }

    private void EnsureDirectoryExists()
    {
        var directory = Path.GetDirectoryName(_filePath);
        if (string.IsNullOrEmpty(directory) || Path.Exists(directory))
        {
            return;
        }

        Directory.CreateDirectory(directory);
    }

    private string FormatQueueItem(LogQueueItem queueItem)
    {
        // The timestamp is local time when the line is written, not when the message was logged.
        return $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {queueItem.Level.ToString().ToUpperInvariant()} {queueItem.Source} {queueItem.Message}";
    }

    private record LogQueueItem(LogLevel Level, string Source, string Message);
}
