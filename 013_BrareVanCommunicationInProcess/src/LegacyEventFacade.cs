/*
 * Implements the deprecated publishing contract by handing each event to an injected MediatR
 * mediator, after first calling LoggingTraceIdContext.TrySet on the caller's thread.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using BrareVan.Communication.InProcess.Legacy;
using BrareVan.Infrastructure.Logging.Extensions.Tracing;

namespace BrareVan.Communication.InProcess
{
    internal sealed class LegacyEventFacade : ILegacyEventFacade
    {
        private readonly IMediator _mediator;

        public LegacyEventFacade(IMediator mediator)
        {
            _mediator = mediator;
        }

        public Task PublishLegacy<T>(T @event, CancellationToken token) where T : IBaseEvent
        {
            return PublishInternal(@event, token);
        }

        private Task PublishInternal<T>(
            T message,
            CancellationToken ct = default) where T : IBaseEvent
        {
            // Runs before Publish, so it happens ahead of every handler, including handlers that a
            // decorator later moves to another thread.
            LoggingTraceIdContext.TrySet();

            return _mediator.Publish(message, ct);
        }
    }
}
