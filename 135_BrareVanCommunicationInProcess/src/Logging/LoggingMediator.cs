/*
 * Decorates another IMediator and adds logging only to generic Publish. That method opens a
 * logging scope carrying the event's type name and UTC start time, and writes debug messages
 * before and after with the elapsed milliseconds. Send and non-generic Publish pass straight
 * through without logging.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using System.Diagnostics;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess.Logging
{
    public class LoggingMediator : IMediator
    {
        private readonly IMediator _mediator;
        private readonly ILogger<LoggingMediator> _logger;

        public LoggingMediator(IMediator mediator, ILogger<LoggingMediator> logger)
        {
            _mediator = mediator;
            _logger = logger;
        }
        public Task<TResponse> Send<TResponse>(IRequest<TResponse> request, CancellationToken cancellationToken = default)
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

        public async Task Publish<TNotification>(TNotification notification, CancellationToken cancellationToken = default)
            where TNotification : INotification
        {
            // Uses the runtime type, so a subtype published through a base type is logged under
            // its own name. A null notification throws here, before anything is published.
            var typeName = notification.GetType().Name;
            using var scope = _logger.BeginScope(new Dictionary<string, object>
            {
                { "Event.Name", typeName },
                { "Event.Started", DateTimeOffset.UtcNow },
            });

            Stopwatch st;
            _logger.LogDebug("Handling {Notification}", typeName);
            st = Stopwatch.StartNew();

            // If the inner publish throws, the finishing message is skipped, while using still
            // disposes the scope.
            await _mediator.Publish(notification, cancellationToken).ConfigureAwait(false);

            st.Stop();
            _logger.LogDebug("Finished handling {Notification}, took {Time}ms", typeName,
                st.ElapsedMilliseconds);
        }
    }
}
