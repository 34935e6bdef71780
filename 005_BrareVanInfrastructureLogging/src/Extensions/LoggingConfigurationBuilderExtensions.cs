using System;
using BrareVan.Infrastructure.Logging.Audit;
using BrareVan.Infrastructure.Logging.EventLog;
using BrareVan.Infrastructure.Logging.File;
using BrareVan.Infrastructure.Logging.InProcess;
using BrareVan.Infrastructure.Logging.MethodCall;

namespace BrareVan.Infrastructure.Logging.Extensions;

/// <summary>
/// Fluent entry points that create each target configuration, let the caller adjust it, and
/// register it on the builder.
/// </summary>
public static class LoggingConfigurationBuilderExtensions
{
    /// <summary>
    /// Filtering out all logs that are not from a specific bounded context
    /// </summary>
    public static LoggingConfigurationBuilder IncludeBoundedContext(
        this LoggingConfigurationBuilder configurationBuilder,
        string boundedContextName)
    {
        // Matches events whose "BoundedContext" property equals the given name.
        return configurationBuilder.IncludeProperty("BoundedContext", boundedContextName);
    }

    /// <summary>
    /// The configuration is passed to the callback before it is registered, so all settings are in
    /// place when it is added.
    /// </summary>
    public static LoggingConfigurationBuilder ToMethodCall(
        this LoggingConfigurationBuilder configurationBuilder,
        Action<MethodCallConfiguration> configure)
    {
        var builder = new MethodCallConfiguration();
        configure(builder);
        return configurationBuilder.AddConfiguration(builder);
    }

    /// <summary>
    /// Redirecting all messages to a file.
    /// </summary>
    public static LoggingConfigurationBuilder ToFiles(
        this LoggingConfigurationBuilder configurationBuilder,
        Action<FilesConfiguration> configure)
    {
        var builder = new FilesConfiguration();
        configure(builder);
        return configurationBuilder.AddConfiguration(builder);
    }

    [Obsolete("Legacy in-process memory log sink and caller to ICrashReporter. To be removed once Audit module is fully operational.")]
    public static LoggingConfigurationBuilder ToInProcessCrashReporting(
        this LoggingConfigurationBuilder configurationBuilder,
        Action<InProcessCrashReportingConfiguration>? configuration = null)
    {
        // The callback is optional; with none the defaults are registered unchanged.
        var builder = new InProcessCrashReportingConfiguration();
        configuration?.Invoke(builder);
        return configurationBuilder.AddConfiguration(builder);
    }

    /// <summary>
    /// Redirecting all messages to Event Log.
    /// </summary>
    public static LoggingConfigurationBuilder ToEventLog(
        this LoggingConfigurationBuilder configurationBuilder,
        string appName,
        Action<EventLogConfiguration>? configure)
    {
        // The app name is fixed at construction; the optional callback can only change the level.
        var builder = new EventLogConfiguration(appName);
        configure?.Invoke(builder);
        return configurationBuilder.AddConfiguration(builder);
    }

    /// <summary>
    /// Send crash reports from the MemoryLogger source.
    /// </summary>
    public static LoggingConfigurationBuilder ToMemoryLogger(
        this LoggingConfigurationBuilder configurationBuilder,
        Action<CrashReportingConfiguration>? configure = null)
    {
        // The MemoryLogger source is added before the caller's callback, so the callback can add
        // more sources but cannot remove this one.
        return configurationBuilder.ToCrashReporting(configuration =>
        {
            configuration.FromSource("MemoryLogger");
            configure?.Invoke(configuration);
        });
    }

    /// <summary>
    /// Send crash reports to a log service.
    /// Configuration for sending crash reports must contain a connection publishing name to a LogService.
    /// Log events with the property "ErrorReport" are sent as crash reports, and log events with the property
    /// "IncludeInErrorReport" are sent as additional context used for reporting.
    /// </summary>
    public static LoggingConfigurationBuilder ToCrashReporting(
        this LoggingConfigurationBuilder configurationBuilder,
        Action<CrashReportingConfiguration>? configure = null)
    {
        // Without WithPublishTarget no pipe names are passed on when the sink is created.
        var configuration = new CrashReportingConfiguration();
        configure?.Invoke(configuration);

        return configurationBuilder.AddConfiguration(configuration);
    }

    /// <summary>
    /// Send User Journey Events (aka UI Action) to Audit Module
    /// </summary>
    public static LoggingConfigurationBuilder IncludeUserJourneyEvents(
        this LoggingConfigurationBuilder configurationBuilder)
    {
        // Registered with default settings; no publish target is added here.
        var configuration = new UserJourneyEventConfiguration();
        return configurationBuilder.AddConfiguration(configuration);
    }
}
