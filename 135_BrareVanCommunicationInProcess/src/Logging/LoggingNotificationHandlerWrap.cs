/*
 * Packages a handler call so that, when the returned delegate runs, it executes inside a logging
 * scope naming the handler type and its UTC start time. Debug messages before and after report the
 * elapsed milliseconds. It can stand in for the plain wrapper wherever handler calls are wrapped.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess.Decorators;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess.Logging;

internal class LoggingNotificationHandlerWrap : INotificationHandlerWrapper
{
    private readonly ILogger<LoggingNotificationHandlerWrap> _logger;

    public LoggingNotificationHandlerWrap(ILogger<LoggingNotificationHandlerWrap> logger)
    {
        _logger = logger;
    }

    public Func<Task> Wrap<T>(INotificationHandler<T> originalHandler, T notification, CancellationToken ct) where T : IBaseEvent
    {
        // Nothing is logged or timed until the delegate is invoked, so the timing reflects when
        // the handler actually runs, for example after a dispatcher post.
        return () => Execute(originalHandler, notification, ct);
    }

    private async Task Execute<T>(INotificationHandler<T> originalHandler, T notification, CancellationToken ct)
        where T : IBaseEvent
    {
        var handlerName = originalHandler.GetType().Name;
        using var scope = _logger.BeginScope(new Dictionary<string, object>
        {
            { "Event.Handler", handlerName },
            { "Event.Handler.Started", DateTimeOffset.UtcNow },
        });

        Stopwatch st;
        _logger.LogDebug("Handling {Notification} with {Handler}", notification.GetType().Name, handlerName);
        st = Stopwatch.StartNew();

        // A handler exception skips the finishing message and propagates to whoever invoked the
        // delegate.
        await originalHandler.Handle(notification, ct).ConfigureAwait(false);

        st.Stop();
        _logger.LogDebug("Finished handling {Notification} with {Handler}, took {Time}ms",
            notification.GetType().Name, originalHandler.GetType().Name, st.ElapsedMilliseconds);
    }
}
