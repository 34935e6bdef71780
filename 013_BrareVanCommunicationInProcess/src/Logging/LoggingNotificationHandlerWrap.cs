/*
 * Wraps a handler call in a logging scope naming the handler and its start time, then logs the
 * start and the finish with the elapsed milliseconds. It is an INotificationHandlerWrapper, so it
 * sits inside the thread-aware decorator and its timing covers only the handler itself, not any
 * dispatching or thread-pool queueing.
 */
using System.Diagnostics;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess.Decorators;

namespace BrareVan.Communication.InProcess.Logging;

internal class LoggingNotificationHandlerWrap : INotificationHandlerWrapper
{
    private readonly ILogger<LoggingNotificationHandlerWrap> _logger;

    public LoggingNotificationHandlerWrap(ILogger<LoggingNotificationHandlerWrap> logger)
    {
        _logger = logger;
    }

    public Func<Task> Wrap<T>(INotificationHandler<T> originalHandler, T notification, CancellationToken ct)
        where T : IBaseEvent
    {
        // Nothing is logged or timed until the returned function is invoked.
        return () => Execute(originalHandler, notification, ct);
    }

    private async Task Execute<T>(INotificationHandler<T> originalHandler, T notification, CancellationToken ct)
        where T : IBaseEvent
    {
        var handlerName = originalHandler!.GetType().Name;
        using var scope = _logger.BeginScope(new Dictionary<string, object>
        {
            ["Event.Handler"] = handlerName,
            ["Event.Handler.Started"] = DateTimeOffset.UtcNow
        });

        _logger.LogDebug("Handling {Notification} with {Handler}", notification.GetType().Name, handlerName);
        var st = Stopwatch.StartNew();
        // An exception here skips the finish line; the using still closes the scope.
        await originalHandler.Handle(notification, ct).ConfigureAwait(false);
        st.Stop();
        _logger.LogDebug("Finished handling {Notification} with {Handler}, took {Time}ms",
            notification.GetType().Name, originalHandler.GetType().Name, st.ElapsedMilliseconds);
    }
}
