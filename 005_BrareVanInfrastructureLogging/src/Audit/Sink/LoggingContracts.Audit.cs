/*
 * Declares the contract for forwarding a Serilog event to an event source with cancellation
 * support.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Audit.Events;
using Serilog;
using Serilog.Events;

namespace BrareVan.Infrastructure.Logging.Audit.Sink
{
    internal interface IEventSourceEventPublisher
    {
        /// <summary>
        /// Implementations choose what object to publish for the given event.
        /// </summary>
        Task Publish(LogEvent logEvent, IEventSource eventSource, CancellationToken ct);
    }
}
