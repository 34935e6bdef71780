/*
 * Creates loggers that share one sink and one minimum level, caching them by category name
 * compared case-insensitively. Generic requests key the cache by a type's full name; disposal
 * clears the cache and disposes the sink if it is disposable.
 */
using Microsoft.Extensions.Logging;
using BrareVan.AppHost.Logging.Abstract;
using BrareVan.AppHost.Logging.Extensions;
using System;
using System.Collections.Concurrent;

namespace BrareVan.AppHost.Logging.Services;

internal class DefaultLoggerProvider : IGenericLoggerProvider
{
    private readonly ILogSink _logSink;
    private readonly LogLevel _minLogLevel;
    private readonly ConcurrentDictionary<string, DefaultLogger> _loggers = new (StringComparer.OrdinalIgnoreCase);

    public DefaultLoggerProvider(ILogSink logSink, LogLevel minLogLevel)
    {
        _logSink = logSink;
        _minLogLevel = minLogLevel;
    }

    public ILogger CreateLogger(string categoryName)
    {
        return _loggers.GetOrAdd(categoryName, name => new DefaultLogger(_logSink, name, GetCurrentMinLogLevel));
    }

    public ILogger<T> CreateLogger<T>()
    {
        return GetOrAddLoggerOfT<T>(typeof(T).GetTypeId());
    }

    public ILogger<T> CreateLogger<T>(T source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }

        // The key comes from the runtime type, not T: CreateLogger<object>("text") uses the key
        // "System.String".
        return GetOrAddLoggerOfT<T>(source.GetTypeId());
    }

    private ILogger<T> GetOrAddLoggerOfT<T>(string categoryName)
    {
        var logger = _loggers.GetOrAdd(categoryName, _ => new DefaultLogger<T>(_logSink, GetCurrentMinLogLevel));
        // A cached entry made by CreateLogger(string), or for another T under the same key, is not
        // an ILogger<T>; then an uncached logger is built instead.
        return logger as ILogger<T> ?? new DefaultLogger<T>(_logSink, GetCurrentMinLogLevel);
    }

    private LogLevel GetCurrentMinLogLevel()
    {
        return _minLogLevel;
    }

    /// <summary>
    /// The logger cache is cleared and what the sink holds is written out; the sink stays in use by
    /// loggers already handed out.
    /// </summary>
    public void Dispose()
    {
        _loggers.Clear();
        (_logSink as IDisposable)?.Dispose();
    }
}
