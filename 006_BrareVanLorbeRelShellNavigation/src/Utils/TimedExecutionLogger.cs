/*
 * Logs the start and the elapsed milliseconds of a named block at debug level, used with using so
 * that Dispose marks the end.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Shell.Navigation.Utils;

[ExcludeFromCodeCoverage]
internal sealed partial class TimedExecutionLogger : IDisposable
{
    private readonly Stopwatch _stopwatch;
    private readonly ILogger _logger;
    private readonly string _name;

    private TimedExecutionLogger(ILogger logger, string name)
    {
        _logger = logger;
        _name = name;
        LogStartingExecution(_name);
        // Started after the start message is written, so that logging is not counted in the time.
        _stopwatch = Stopwatch.StartNew();
    }

    public static TimedExecutionLogger? Create(ILogger logger, string name)
    {
        // When debug logging is off no instance is made; a using on the null result skips Dispose,
        // so callers pay no timing cost.
        if (logger.IsEnabled(LogLevel.Debug))
        {
            return new TimedExecutionLogger(logger, name);
        }

        return null;
    }

    public void Dispose()
    {
        _stopwatch.Stop();
        LogFinishedExecution(_name, _stopwatch.ElapsedMilliseconds);
    }

    [LoggerMessage(
        Level = LogLevel.Debug,
        Message = "Starting execution of '{name}'")]
    private partial void LogStartingExecution(string name);

    [LoggerMessage(
        Level = LogLevel.Debug,
        Message = "Finished execution of '{name}', took {time}ms")]
    private partial void LogFinishedExecution(string name, long time);
}
