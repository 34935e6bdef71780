using Melranex.Logging.Abstractions;
using NLog.Config;
using NLog.Targets;

namespace Melranex.Logging;

/// <summary>
/// Builds the NLog configuration from log rules: one file target per file rule.
/// </summary>
public class LogConfigBuilder
{
    private readonly LoggingConfiguration _configuration = new();
    private bool _logUnhandledExceptions;

    public LogConfigBuilder AddFileLogRule(FileLogRule rule)
    {
        var target = new FileTarget($"file{_configuration.AllTargets.Count}")
        {
            FileName = rule.LogPath,
            Layout = "${longdate} ${level:uppercase=true} ${logger} ${message} ${exception:format=tostring}"
        };
        _configuration.AddRule(ToNLogLevel(rule.LogLevel), NLog.LogLevel.Fatal, target, rule.LoggerNamePattern);
        return this;
    }

    public LogConfigBuilder AddUnhandledExceptionLogging()
    {
        _logUnhandledExceptions = true;
        return this;
    }

    public void Build()
    {
        NLog.LogManager.Configuration = _configuration;
        if (_logUnhandledExceptions)
        {
            AppDomain.CurrentDomain.UnhandledException += (_, e) =>
                NLog.LogManager.GetLogger("UnhandledException").Fatal(e.ExceptionObject as Exception, "Unhandled exception");
        }
    }

    // 088's LogLevel lists Debug before Trace; each maps to NLog's level of the same name.
    private static NLog.LogLevel ToNLogLevel(Abstractions.LogLevel level) => NLog.LogLevel.FromString(level.ToString());
}
