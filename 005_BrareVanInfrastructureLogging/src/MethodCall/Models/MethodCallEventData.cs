/*
 * Immutable value passed to the delegate: the level mapped to LogLevel, the rendered message text,
 * and an exception that may be null.
 */
using Microsoft.Extensions.Logging;
using System;

namespace BrareVan.Infrastructure.Logging.MethodCall.Models;

public struct MethodCallEventData
{
    public LogLevel LogLevel { get; }

    public string Message { get; }

    public Exception? Exception { get; }

    public MethodCallEventData(LogLevel logLevel, string message, Exception? exception)
    {
        LogLevel = logLevel;
        Message = message;
        Exception = exception;
    }
}
