/*
 * Receives log calls from the native library through LogCallback, maps the native levels to
 * ILogger levels, and writes each message with a library prefix. Messages below Warning share a
 * budget of 200 per 10 second window. Messages over that budget are counted, and the count is
 * reported as a warning when the next window starts. Any exception is swallowed so it never
 * returns to the native caller.
 */
namespace BrareVan.LorbeRel.JalnoTec.Internal;

using System;
using Microsoft.Extensions.Logging;
using uniffi.jalnotec;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;
using NativeLogLevel = uniffi.jalnotec.LogLevel;

/// <summary>
/// Forwards messages from the native transport to the client log with a per-window message budget.
/// </summary>
/// Warnings and errors are never dropped.
internal sealed class JalnoTecLoggerBridge : LogCallback
{
    private const int MaxMessagesPerWindow = 200;
    /// <summary>
    /// Together with MaxMessagesPerWindow, this allows at most 200 messages below Warning per 10
    /// seconds.
    /// </summary>
    private static readonly TimeSpan _rateLimitWindow = TimeSpan.FromSeconds(10);

    private readonly ILogger _logger;
    private readonly TimeProvider _timeProvider;
    private readonly object _lock;
    private long _windowStartTimestamp;
    private int _messagesInWindow;
    private int _droppedInWindow;

    public JalnoTecLoggerBridge(ILogger logger, TimeProvider timeProvider)
    {
        _logger = logger;
        _timeProvider = timeProvider;
        _lock = new object();
    }

    public void Log(NativeLogLevel logLevel, string message)
    {
        try
        {
            LogLevel level = Map(logLevel);

            // Rate limiting is charged only for messages the logger would write.
            if (!_logger.IsEnabled(level))
            {
                return;
            }

            if (!TryTakeBudget(level, out int droppedInPreviousWindow))
            {
                return;
            }

            // The drop count is only reported when a message below Warning opens a new window.
            // Warnings never reset the window, so if no lower-level message arrives later, the
            // last count is never logged.
            if (droppedInPreviousWindow > 0)
            {
                _logger.LogWarning("libjalnotec: {Count} log messages dropped by rate limiting", droppedInPreviousWindow);
            }

            _logger.Log(level, "libjalnotec: {Message}", message);
        }
        catch
        {
            // Logging callbacks are invoked from native threads, so no exception may cross back into native code.
        }
    }

    private bool TryTakeBudget(LogLevel level, out int droppedInPreviousWindow)
    {
        droppedInPreviousWindow = 0;

        // Warnings and errors skip the window entirely and do not use up the budget.
        if (level >= LogLevel.Warning)
        {
            return true;
        }

        long now = _timeProvider.GetTimestamp();
        lock (_lock)
        {
            // If 200 messages arrive by 6 seconds into the window, a 201st at 7 seconds is dropped
            // and counted. The next message at 11 seconds resets the window, takes a slot, and
            // returns 1 as the dropped count.
            if (_timeProvider.GetElapsedTime(_windowStartTimestamp, now) >= _rateLimitWindow)
            {
                droppedInPreviousWindow = _droppedInWindow;
                _windowStartTimestamp = now;
                _messagesInWindow = 0;
                _droppedInWindow = 0;
            }

            if (_messagesInWindow >= MaxMessagesPerWindow)
            {
                _droppedInWindow++;
                return false;
            }

            _messagesInWindow++;
            return true;
        }
    }

    private static LogLevel Map(NativeLogLevel logLevel)
    {
        // Any native level not listed here is logged as Trace.
        return logLevel switch
        {
            NativeLogLevel.Error => LogLevel.Error,
            NativeLogLevel.Warning => LogLevel.Warning,
            NativeLogLevel.Info => LogLevel.Information,
            NativeLogLevel.Debug => LogLevel.Debug,
            _ => LogLevel.Trace
        };
    }
}
