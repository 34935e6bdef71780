/*
 * Filters entries by a minimum level and hands the formatted message, plus any exception, to a
 * sink under its category name.
 */
using Microsoft.Extensions.Logging;
using BrareVan.AppHost.Logging.Abstract;
using System;

namespace BrareVan.AppHost.Logging.Services;

internal class DefaultLogger : ILogger
{
    private readonly Func<LogLevel> _getMinLogLevel;
    private readonly ILogSink _logSink;
    private readonly string _categoryName;

    public DefaultLogger(ILogSink logSink, string categoryName, Func<LogLevel> getMinLogLevel)
    {
        _getMinLogLevel = getMinLogLevel;
        _logSink = logSink;
        _categoryName = categoryName;
    }

    public IDisposable BeginScope<TState>(TState state)
    {
        return null;
    }

    public bool IsEnabled(LogLevel logLevel)
    {
        // The minimum is fetched through the delegate on each call, so whatever level the delegate
        // returns at that moment applies.
        return logLevel >= _getMinLogLevel();
    }

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
    {
        if (!IsEnabled(logLevel))
        {
            return;
        }

        // With an exception the message is the formatted text, a pipe, then the exception's
        // ToString(), e.g. "failed|System.Exception: boom".
        var message = exception == null
             ? formatter(state, exception)
             : $"{formatter(state, exception)}|{exception}";

        _logSink.WriteLog(logLevel, _categoryName, message);
    }
}
