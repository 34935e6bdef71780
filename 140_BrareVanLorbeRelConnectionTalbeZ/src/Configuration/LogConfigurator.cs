/*
 * Sets up the process-wide Serilog logger and hooks global exception events, so failures that
 * escape normal handling still reach the log files.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Serilog;

namespace BrareVan.LorbeRel.Connection.TalbeZoService.Configuration;

internal static class LogConfigurator
{
    private const long FileSizeLimitBytes = 10 * 1024 * 1024; // 10 MB
    private const int NumberOfFilesToRetain = 7;

    public static void Configure()
    {
        var commonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        // Logs go under the machine-wide application data folder rather than a per-user profile.
        var logsDir = Path.Combine(commonApplicationData, "LorbeRel", "logs");

        // Files roll each day and also when one reaches 10 MB, and only the 7 newest are kept;
        // shared: true lets other processes open a file while it is being written.
        Log.Logger = new LoggerConfiguration()
            .MinimumLevel.Information()
            .Enrich.FromLogContext()
            .Enrich.WithThreadId()
            .WriteTo.File(
                formatter: LogMessageTemplate.Instance,
                path: Path.Combine(logsDir, "talbezo-.log"),
                fileSizeLimitBytes: FileSizeLimitBytes,
                shared: true,
                rollingInterval: RollingInterval.Day,
                rollOnFileSizeLimit: true,
                retainedFileCountLimit: NumberOfFilesToRetain)
            .CreateLogger();

        // Faulted tasks whose exceptions were never awaited or read are logged here; the handler
        // does not mark them observed.
        TaskScheduler.UnobservedTaskException += static delegate(object? s, UnobservedTaskExceptionEventArgs e)
        {
            Log.Error(e.Exception, "Unhandled exception reported by {Source}", nameof(TaskScheduler.UnobservedTaskException));
        };

        // Catches exceptions no code handled, so they are logged before the process terminates.
        AppDomain.CurrentDomain.UnhandledException += static delegate(object? s, UnhandledExceptionEventArgs e)
        {
            Log.Error((Exception)e.ExceptionObject, "Unhandled exception reported by {Source}", "UnhandledDomainException");
        };
    }
}
