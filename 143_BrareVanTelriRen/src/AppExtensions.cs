/*
 * Hooks logging and crash reporting onto the application's lifetime. Startup and exit write
 * information messages. Unhandled exceptions from the WPF dispatcher, the AppDomain and unobserved
 * tasks are logged and sent to the crash reporter as unhandled. Aggregate exceptions share one
 * path that reports the aggregate and then each flattened inner exception.
 * ConfigureAppEventLogging must be called before the app starts running, or the Startup handler
 * misses its event.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.Configuration;
using BrareVan.TelriRen.Shared.CrashReporting;

namespace BrareVan.TelriRen;

public static class AppExtensions
{
    public static void ConfigureAppEventLogging(this App app, ILogger<App> logger, ICrashReporter crashReporter)
    {
        app.Startup += (_, _) => LogStartupMessage(logger);
        app.Exit += (_, e) => LogExitMessage(logger, e);

        app.DispatcherUnhandledException += (_, e) =>
            LogUnhandledDispatcherException(logger, crashReporter, e);

        AppDomain.CurrentDomain.UnhandledException += (_, e) =>
            LogAppDomainUnhandledException(logger, crashReporter, e);

        TaskScheduler.UnobservedTaskException += (_, e) =>
            LogTaskSchedulerUnhandledException(logger, crashReporter, e);
    }

    private static void LogStartupMessage(ILogger logger)
    {
        logger.LogInformation(
            "Booting TelriRen version {appVersion} os {osVersion}",
            SandboxAssembliesCache.EntryAssemblyVersion(), Environment.OSVersion.VersionString);
    }

    private static void LogExitMessage(ILogger logger, ExitEventArgs e)
    {
        logger.LogInformation("Exiting gracefully. Exit code {exitCode}", e.ApplicationExitCode);
    }

    private static void LogUnhandledDispatcherException(
        ILogger logger,
        ICrashReporter crashReporter,
        DispatcherUnhandledExceptionEventArgs e)
    {
        // An AggregateException is reported once as a whole and then once per inner exception.
        // Handled is not set here in either branch.
        if (e.Exception is AggregateException ex)
        {
            LogException(logger, crashReporter, ex);
            return;
        }

        logger.LogError(e.Exception, "Unhandled Dispatcher exception occurred");
        crashReporter.SendException(e.Exception, markExceptionAsHandled: false);
    }

    private static void LogAppDomainUnhandledException(
        ILogger logger,
        ICrashReporter crashReporter,
        UnhandledExceptionEventArgs e)
    {
        // ExceptionObject is typed as object, so a value that is not an Exception is neither
        // logged nor reported.
        if (e.ExceptionObject is Exception ex)
        {
            LogException(logger, crashReporter, ex);
        }
    }

    private static void LogTaskSchedulerUnhandledException(
        ILogger logger,
        ICrashReporter crashReporter,
        UnobservedTaskExceptionEventArgs e)
    {
        if (e.Exception is { } ex)
        {
            LogException(logger, crashReporter, ex);
        }
    }

    private static void LogException(ILogger logger, ICrashReporter crashReporter, Exception exception)
    {
        // Example: an aggregate holding exception A and a nested aggregate that holds B flattens
        // to A and B. That gives three reports: the outer aggregate, then A, then B.
        if (exception is AggregateException ae)
        {
            logger.LogError(ae, "Aggregate exception occurred");
            crashReporter.SendException(ae, markExceptionAsHandled: false);
            foreach (var e in ae.Flatten().InnerExceptions)
            {
                logger.LogError(e, e.Message);
                crashReporter.SendException(e, markExceptionAsHandled: false);
            }
        }
        else
        {
            logger.LogError(exception, exception.Message);
            crashReporter.SendException(exception, markExceptionAsHandled: false);
        }
    }
}
