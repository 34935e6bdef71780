/*
 * Logs the start of a named operation and, on Dispose, its elapsed milliseconds, both at Debug
 * level. Create returns null when Debug is disabled, and a using statement over null simply skips
 * disposal.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;

namespace BrareVan.Communication.EventBus.Utils;

[ExcludeFromCodeCoverage]
internal sealed partial class TimedExecutionLogger : IDisposable
{
    private readonly Stopwatch _stopwatch;
    private readonly ILogger _logger;
    private readonly string _name;

    private TimedExecutionLogger(ILogger logger, string name, string? arg)
    {
        _logger = logger;
        // With an argument, the name is a format string: "Handling {0}" with "Order" gives
        // "Handling Order".
        _name = string.IsNullOrEmpty(arg) ? name : string.Format(name, arg);
        LogStartingExecution(_name);
        // The stopwatch starts after the start log, so logging time is not counted.
        _stopwatch = Stopwatch.StartNew();
    }

    public static TimedExecutionLogger? Create(ILogger logger, string name, string? arg = null)
    {
        return logger.IsEnabled(LogLevel.Debug) ? new TimedExecutionLogger(logger, name, arg) : null;
    }

    public void Dispose()
    {
        _stopwatch.Stop();
        LogFinishedExecution(_name, _stopwatch.ElapsedMilliseconds);
    }

    [LoggerMessage(LogLevel.Debug, "Starting: execution of '{name}'")]
    private partial void LogStartingExecution(string name);

    [LoggerMessage(LogLevel.Debug, "Finished: execution of '{name}', took {time}ms")]
    private partial void LogFinishedExecution(string name, long time);
}
