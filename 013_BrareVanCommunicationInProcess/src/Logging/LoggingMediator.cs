/*
 * Decorates a mediator so the generic Publish is logged and timed, while Send and the object-typed
 * Publish pass straight through. The scope carries the event's runtime type name and UTC start
 * time, so log lines written during handling can include them.
 */
using System.Diagnostics;
using MediatR;
using Microsoft.Extensions.Logging;

namespace BrareVan.Communication.InProcess.Logging;

public class LoggingMediator : IMediator
{
    private readonly IMediator _mediator;
    private readonly ILogger<LoggingMediator> _logger;

    public LoggingMediator(IMediator mediator, ILogger<LoggingMediator> logger)
    {
        _mediator = mediator;
        _logger = logger;
    }

    public Task<TResponse> Send<TResponse>(IRequest<TResponse> request,
                                           CancellationToken cancellationToken = default)
    {
        return _mediator.Send(request, cancellationToken);
    }

    public Task<object?> Send(object request, CancellationToken cancellationToken = default)
    {
        return _mediator.Send(request, cancellationToken);
    }

    public Task Publish(object notification, CancellationToken cancellationToken = default)
    {
        return _mediator.Publish(notification, cancellationToken);
    }

    public async Task Publish<TNotification>(TNotification notification,
                                             CancellationToken cancellationToken = default)
        where TNotification : INotification
    {
        var typeName = notification.GetType().Name;
        // Disposed when the method ends, so the scope covers both debug lines and all handler
        // logging.
        using var scope = _logger.BeginScope(new Dictionary<string, object>
        {
            ["Event.Name"] = typeName,
            ["Event.Started"] = DateTimeOffset.UtcNow
        });
        _logger.LogDebug("Handling {Notification}", typeName);
        var st = Stopwatch.StartNew();
        // If the inner publish throws, the finish line is skipped and the exception propagates.
        await _mediator.Publish(notification, cancellationToken).ConfigureAwait(false);
        st.Stop();
        // Example: a publish taking 12ms logs took 12ms; ElapsedMilliseconds drops any fraction.
        _logger.LogDebug("Finished handling {Notification}, took {Time}ms", typeName, st.ElapsedMilliseconds);
    }
}
