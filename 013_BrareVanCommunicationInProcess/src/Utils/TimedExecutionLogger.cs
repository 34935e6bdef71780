/*
 * Times a scoped operation. Create returns an instance only when debug logging is enabled; that
 * instance logs the start and starts a stopwatch, and disposing it logs the elapsed milliseconds.
 * Otherwise Create returns null, so a using over the result does nothing.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.Communication.InProcess.Utils;

[ExcludeFromCodeCoverage]
internal sealed partial class TimedExecutionLogger : IDisposable
{
    private readonly Stopwatch _stopwatch;
    private readonly ILogger _logger;
    private readonly string _name;

    private TimedExecutionLogger(ILogger logger, string name, string? arg)
    {
        _logger = logger;
        // The name is used as a format string only when an argument is given. For example, "Handle
        // {0}" with "Order" becomes "Handle Order".
        _name = !string.IsNullOrEmpty(arg) ? string.Format(name, arg) : name;

        LogStartingExecution(_name);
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
