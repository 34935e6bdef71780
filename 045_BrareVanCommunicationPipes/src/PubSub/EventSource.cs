/*
 * Publishes one event message to every pipe the lookup observes and collects a PipeError for each
 * pipe it could not reach. TryPublish builds a single request and checks the server-info cache to
 * see whether each pipe supports the event type. It sends only to supporting pipes, through a
 * client taken from the pool. The two Publish overloads differ only in how they report errors. The
 * obsolete one logs every error. The other logs a single warning, only when the error count equals
 * the number of observed pipes. Neither overload throws for delivery failures.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Communication.Pipes.Info;

using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Trace;

namespace BrareVan.Communication.Pipes.PubSub
{
    public sealed class EventSource : IEventSource
    {
        private readonly IPipeLookup _pipeLookup;
        private readonly IClientStreamPool _pool;
        private readonly IServerInfoDataCache _cache;
        private readonly ILogger<EventSource> _logger;

        public EventSource(IPipeLookup pipeLookup, IClientStreamPool pool, IServerInfoDataCache cache, ILogger<EventSource> logger)
        {
            _pipeLookup = pipeLookup;
            _pool = pool;
            _cache = cache;
            _logger = logger;
        }

        [Obsolete("use Publish wit 'toException' instead")]
        public async Task Publish<T>(T message, CancellationToken token)
        {
            var errors = await TryPublish(message, token).ConfigureAwait(false);

            foreach (var error in errors)
            {
                error.Log(_logger);
            }
        }

        public async Task Publish<T>(T message, Func<PipeError, Exception> toException, CancellationToken token)
        {
            var errors = await TryPublish(message, token).ConfigureAwait(false);

            // Example: with three observed pipes, three errors produce the warning, while two
            // errors log nothing. With no observed pipes and no errors, 0 equals 0, so the warning
            // is still logged with an empty inner list.
            if (_pipeLookup.GetPipeNamesObserved().Length == errors.Length)
            {
                // The AggregateException is only passed to the logger and is never thrown.
                var exception = new AggregateException($"'{message!.GetType().Name}' was not written to any pipe.",
                                                       errors.SelectAs(toException));

                _logger.LogWarning(exception, "'{Event}' was not written to any pipe", message.GetType().Name);
            }
        }

        internal async Task<PipeError[]> TryPublish<T>(T message, CancellationToken token)
        {
            var request = IpcRequest.EventRequest(message);
            // The event type comes from the message's runtime type, not from T, so a derived
            // message is matched under its own type.
            var eventType = TypeInformation.FromType(message!.GetType());

            PipeTrace.Log.EventSourcePublishStart(eventType.GetTypeHash(), request.Id);

            _logger.LogTrace("entering '{TypeName}'", eventType.TypeName);

            var pipeClientTasks = _pipeLookup.GetPipeNamesObserved()
                                             .AsTasks(async (pipeName, ct) =>
                                             {
                                                 // A pipe whose cached info lacks this event type
                                                 // gets an error without any connection attempt.
                                                 if (await _cache.Contains("event", eventType, pipeName, ct).ConfigureAwait(false))
                                                 {
                                                     return await TryPublishSingle(request, pipeName, eventType, ct).ConfigureAwait(false);
                                                 }

                                                 return new PipeError(request.Id, pipeName, eventType)
                                                            .Add(new PipeInvalidOperationException($"pipe '{pipeName.BaseName}' does not support '{eventType.TypeName}'.").WithMelranexStackTrace());
                                             }, token)
                                             .Interleaved(token);

            // A null result means that pipe accepted the event, so only failures are kept.
            var errors = new List<PipeError>();
            foreach (var pipeClient in pipeClientTasks)
            {
                var error = await pipeClient.ConfigureAwait(false);
                if (error is not null)
                {
                    errors.Add(error);
                }
            }

            // Logged after every pipe task has been awaited; it pairs with the start event through
            // request.Id.
            PipeTrace.Log.EventSourcePublishStop(request.Id);

            return errors.ToArray();
        }

        /// <summary>
        /// Sends the request over the pooled client for this pipe and returns null on success or a
        /// PipeError that wraps the failure.
        /// </summary>
        private async Task<PipeError?> TryPublishSingle(IpcRequest request, PipePublicName pipeName, TypeInformation eventType, CancellationToken ct)
        {
            var requestResponse = await _pool.GetClient(pipeName)
                                             .WriteRequestReadResponse(request, eventType, ct).ConfigureAwait(false);

            // A successful response is reduced to Unit after a debug log. Any exception from the
            // write or the response is wrapped into a PipeError for this request, pipe and type.
            var result = requestResponse.SelectValue(response => response.AsResult<Unit>(v =>
                                                                                   {
                                                                                       _logger.LogDebug("'{Event}' written to '{Pipe}'", eventType.TypeName, pipeName.BaseName);
                                                                                       return Unit.Default;
                                                                                   })
                                                                          .SelectError(ex => new PipeError(request.Id, pipeName, eventType)
                                                                                             .Add(ex)));
            // Unit becomes null and a PipeError passes through unchanged, which matches the
            // nullable return type.
            return result.GetValueAs(PipeError.UnitToNull, PipeError.PassThrough);
        }
    }
}
