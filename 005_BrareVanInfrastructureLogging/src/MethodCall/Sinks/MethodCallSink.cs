/*
 * Renders each event's message and converts its level. It then invokes the delegate synchronously
 * on the logging thread; nothing here catches what the delegate throws.
 */
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Logging.MethodCall.Models;
using Serilog.Core;
using Serilog.Events;
using System;

namespace BrareVan.Infrastructure.Logging.MethodCall.Sinks;

internal class MethodCallSink : ILogEventSink
{
    private readonly Action<MethodCallEventData> _action;

    public MethodCallSink(Action<MethodCallEventData> action)
    {
        _action = action;
    }

    public void Emit(LogEvent logEvent)
    {
        // Fills the template placeholders with property values only, with no timestamp, level or
        // exception text added.
        var message = logEvent.RenderMessage();

        _action(new MethodCallEventData(logEvent.Level.ToMicrosoftLogEventLevel(), message, logEvent.Exception));
    }
}
