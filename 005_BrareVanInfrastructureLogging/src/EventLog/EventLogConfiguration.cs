/*
 * Writes events to the Windows Event Log under the given application name through a sub-logger.
 * Only events at or above a minimum level are written, which is Error unless WithLevel changes it.
 */
using System;
using BrareVan.Infrastructure.Logging.Extensions;
using Serilog;
using Serilog.Events;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;

namespace BrareVan.Infrastructure.Logging.EventLog;

public class EventLogConfiguration : ILoggerConfiguration
{
    private readonly string _appName;
    private LogEventLevel _logLevel = LogEventLevel.Error;

    public EventLogConfiguration(string appName)
    {
        _appName = appName;
    }

    public EventLogConfiguration WithLevel(LogLevel level)
    {
        // Converted immediately, so an unmapped level such as None throws here rather than at
        // Build.
        _logLevel = level.ToLogEventLevel();
        return this;
    }

    public void Build(LoggerConfiguration configuration, IServiceProvider serviceProvider)
    {
        // A sub-logger's minimum level can only narrow what the parent passes on. It cannot admit
        // events the parent already dropped.
        configuration.WriteTo.Logger(
            eventLog => eventLog.MinimumLevel
                .Is(_logLevel)
                .WriteTo
                .EventLog(_appName));
    }
}
