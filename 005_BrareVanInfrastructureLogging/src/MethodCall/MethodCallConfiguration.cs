/*
 * Routes every event that reaches the logger to a caller-supplied delegate through MethodCallSink.
 * Build throws ArgumentNullException when ToMethod was never called or was given null.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Logging.MethodCall.Models;
using BrareVan.Infrastructure.Logging.MethodCall.Sinks;
using Serilog;
using System;

namespace BrareVan.Infrastructure.Logging.MethodCall;

public class MethodCallConfiguration : ILoggerConfiguration
{
    private Action<MethodCallEventData>? _action;

    /// <summary>
    /// Later calls replace the earlier delegate.
    /// </summary>
    public MethodCallConfiguration ToMethod(Action<MethodCallEventData> action)
    {
        _action = action;
        return this;
    }

    public void Build(LoggerConfiguration configuration, IServiceProvider serviceProvider)
    {
        if (_action is null)
        {
            throw new ArgumentNullException(nameof(_action));
        }

        configuration.WriteTo.Sink(new MethodCallSink(_action));
    }
}
