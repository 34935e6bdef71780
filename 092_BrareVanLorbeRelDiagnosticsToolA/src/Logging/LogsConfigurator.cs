/*
 * Builds the logging setup: a service collection whose loggers write at Information level and
 * above both to a file in the service logs folder and to a method callback. The callback forwards
 * each event to a shared static view model. Log events raised before SetMethodCallTarget is called
 * reach only the file, because the callback skips them while no view model is set.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Logging.File;
using BrareVan.Infrastructure.Logging.MethodCall;
using BrareVan.Infrastructure.Logging.MethodCall.Models;
using BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;
using BrareVan.LorbeRel.Diagnostics.Common;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Logging;

internal static class LogsConfigurator
{
    /// <summary>
    /// Shared by the static callback and set from outside, so one window receives events from every
    /// logger built by this configuration.
    /// </summary>
    private static LogViewModel _logViewModel;

    private const string DiagnosticsFileName = "diagnostics";

    public static IServiceCollection CreateConfiguration()
    {
        return new ServiceCollection().AddLogging(ConfigureLogger);
    }

    private static void ConfigureLogger(ILoggingBuilder builder)
    {
        builder.AddLorbeRel(ConfigureSerilog);
    }

    private static void ConfigureSerilog(LoggingConfigurationBuilder configurator)
    {
        configurator
            .UseLogLevel(GetLogLevel())
            .ToMethodCall(configuration => configuration.ToMethod(LogToWindow))
            .ToFiles(ConfigureLogFiles);
    }

    private static void ConfigureLogFiles(FilesConfiguration filesConfiguration)
    {
        filesConfiguration
            .UsePath(Paths.ServiceLogsFolder)
            .ToFile(file =>
            {
                file.WithFileName(DiagnosticsFileName);
            });
    }

    /// <summary>
    /// Fixed level, so Debug and Trace events are filtered out of both the window and the file.
    /// </summary>
    private static LogLevel GetLogLevel()
    {
        return LogLevel.Information;
    }

    public static void SetMethodCallTarget(LogViewModel logViewModel)
    {
        _logViewModel = logViewModel;
    }

    /// <summary>
    /// The null-conditional call drops events silently until a view model is registered.
    /// </summary>
    private static void LogToWindow(MethodCallEventData logEventData)
    {
        _logViewModel?.Log(logEventData);
    }
}
