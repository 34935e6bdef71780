/*
 * Holds a process-wide history of formatted log lines in a concurrent queue. GetAll returns a
 * snapshot of the messages ordered by event time.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace BrareVan.Infrastructure.Logging.InProcess.MemoryLogs;

public static class MemoryLogCache
{
    private static readonly ConcurrentQueue<LogEvent> _queue = new();

    private readonly record struct LogEvent(DateTimeOffset Timestamp, string Message);

    internal static void AddLogEvent(in DateTimeOffset timestamp, string message)
    {
        _queue.Enqueue(new LogEvent(timestamp, message));
        // Each add drops at most one oldest entry once the count exceeds 100, so the queue settles
        // at about 100 items.
        if (_queue.Count > 100)
        {
            _queue.TryDequeue(out var _);
        }
    }

    public static string[] GetAll()
    {
        var logEvents = _queue.ToArray();
        // Enqueue order across threads can differ from event time, hence the sort; OrderBy is
        // stable for equal timestamps.
        var messages = logEvents.OrderBy(@event => @event.Timestamp).Select(e => e.Message);
        return messages.ToArray();
    }
}
