/*
 * Maps log levels one to one between Microsoft.Extensions.Logging and Serilog, in both directions.
 * Trace pairs with Verbose and Critical pairs with Fatal, so a round trip such as Critical → Fatal
 * → Critical returns the original level.
 */
using System;
using Microsoft.Extensions.Logging;
using Serilog.Events;

namespace BrareVan.Infrastructure.Logging.Extensions;

internal static class LogLevelExtensions
{
    /// <summary>
    /// LogLevel.None has no Serilog counterpart, so it throws ArgumentOutOfRangeException, as does
    /// any undefined numeric value cast to LogLevel.
    /// </summary>
    public static LogEventLevel ToLogEventLevel(this LogLevel level)
    {
        return level switch
        {
            LogLevel.Trace => LogEventLevel.Verbose,
            LogLevel.Debug => LogEventLevel.Debug,
            LogLevel.Information => LogEventLevel.Information,
            LogLevel.Warning => LogEventLevel.Warning,
            LogLevel.Error => LogEventLevel.Error,
            LogLevel.Critical => LogEventLevel.Fatal,
            _ => throw new ArgumentOutOfRangeException(nameof(level), level, null)
        };
    }

    /// <summary>
    /// Any value outside the six defined Serilog levels throws ArgumentOutOfRangeException.
    /// </summary>
    public static LogLevel ToMicrosoftLogEventLevel(this LogEventLevel level)
    {
        return level switch
        {
            LogEventLevel.Verbose => LogLevel.Trace,
            LogEventLevel.Debug => LogLevel.Debug,
            LogEventLevel.Information => LogLevel.Information,
            LogEventLevel.Warning => LogLevel.Warning,
            LogEventLevel.Error => LogLevel.Error,
            LogEventLevel.Fatal => LogLevel.Critical,
            _ => throw new ArgumentOutOfRangeException(nameof(level), level, null)
        };
    }
}
