using Microsoft.Extensions.Logging;
using BrareVan.AppHost.Logging.Abstract;
using BrareVan.AppHost.Logging.Extensions;
using System;

namespace BrareVan.AppHost.Logging.Services;

/// <summary>
/// Generic implementation of ILogger
/// </summary>
/// <typeparam name="T">Type associated with logger</typeparam>
internal class DefaultLogger<T> : DefaultLogger, ILogger<T>
{
    /// <summary>
    /// The category is the type's full name, the same key CreateLogger gets for a plain category
    /// string of that name.
    /// </summary>
    public DefaultLogger(ILogSink logSink, Func<LogLevel> getMinLogLevel)
        : base(logSink, typeof(T).GetTypeId(), getMinLogLevel)
    {
    }
}
