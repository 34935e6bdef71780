/*
 * Forwards log events from the IPC library into the application's NLog logger. Setup restricts IPC
 * pipes to a name pattern and registers a callback with Debug as its level. The callback maps each
 * IPC level to an NLog level and prefixes the text with "Ipc: ".
 */
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Annotations.Logging;
using NLog;
using NLogLogLevel = NLog.LogLevel;
using IpcLogLevel = BrareVan.Communication.Ipc.Annotations.Logging.LogLevel;

namespace ThreatProtectionService.Infrastructure.Logging;

/// <summary>
/// Logger implementation for IPC log events.
/// The logging is setup by using `IpcLogger.Setup` method.
/// </summary>
public class IpcRouteLogger : IIpcRouteLogger
{
    private readonly ILogger _log;

    public IpcRouteLogger(ILogger logger)
    {
        _log = logger;
    }

    public void Setup()
    {
        // Writes to the shared IpcOptions.Instance, so the pattern is not limited to this logger.
        IpcOptions.Instance.PipesPattern = "DraviRel*";
        IpcLogger.Setup((message, level, ex) =>
        {
            // When an exception is passed, its type name and message replace the original message
            // text entirely.
            var errorMessage = ex == null ? message : $"{ex.GetType().Name}. Error: {ex.Message};";
            var logLevel = MapLog(level);
            _log.Log(logLevel, $"Ipc: {errorMessage}");
        }, IpcLogLevel.Debug);
    }

    /// <summary>
    /// Any level outside the four named ones is logged as Error.
    /// </summary>
    private static NLogLogLevel MapLog(IpcLogLevel level) => level switch
    {
        IpcLogLevel.Debug   => NLogLogLevel.Debug,
        IpcLogLevel.Info    => NLogLogLevel.Info,
        IpcLogLevel.Warning => NLogLogLevel.Warn,
        IpcLogLevel.Error   => NLogLogLevel.Error,
        _                   => NLogLogLevel.Error
    };
}
