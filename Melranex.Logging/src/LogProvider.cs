using System.Diagnostics;
using System.Runtime.CompilerServices;
using Melranex.Logging.Abstractions;
using NLog;

namespace Melranex.Logging;

/// <summary>
/// Hands out loggers over NLog, which LogConfigBuilder configures.
/// </summary>
public static class LogProvider
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ILog GetCurrentClassLogger() => GetLogger(new StackFrame(1, false).GetMethod()?.DeclaringType?.FullName ?? "Default");

    public static ILog GetLogger(string name) => new Log(LogManager.GetLogger(name));

    private class Log(Logger logger) : ILog
    {
        public void Debug(string message, params object?[] args) => logger.Debug(message, args);
        public void Info(string message, params object?[] args) => logger.Info(message, args);
        public void Warn(string message, params object?[] args) => logger.Warn(message, args);
        public void Error(string message, params object?[] args) => logger.Error(message, args);
        public void Error(string message, Exception exception, params object?[] args) => logger.Error(exception, message, args);
        public void Error(Exception exception, string message, params object?[] args) => logger.Error(exception, message, args);
    }
}
