/*
 * Replaces MediatR's strategy for publishing notifications. All handlers for a notification are
 * started together and awaited as a group, and failures are logged instead of being passed back to
 * the publisher. Cancellation is checked just before each handler is started.
 */
#nullable enable
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;

namespace BrareVan.Communication.InProcess
{
    internal class CustomMediator : Mediator
    {
        private readonly ILogger<CustomMediator> _logger;

        public CustomMediator(ServiceFactory serviceFactory, ILogger<CustomMediator> logger) :
            base(serviceFactory)
        {
            _logger = logger;
        }

        protected override async Task PublishCore(
            System.Collections.Generic.IEnumerable<Func<INotification, CancellationToken, Task>> allHandlers,
            INotification notification,
            CancellationToken cancellationToken)
        {
            // Neither catch rethrows, so the task returned by Publish completes normally even when
            // handlers fail or are cancelled.
            try
            {
                // WhenAll enumerates the Select lazily, so a cancellation throw from Publish stops
                // the enumeration and lands in the first catch. Handlers already started keep
                // running unawaited, and later handlers never start.
                await Task.WhenAll(
                    allHandlers.Select(handler =>
                        Publish(notification, cancellationToken, handler))
                ).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                _logger.LogWarning("{Notification} notification handling was canceled", notification);
            }
            catch (Exception ex)
            {
                // When several handlers fail, awaiting WhenAll surfaces only the first inner
                // exception, so only that one is logged.
                _logger.LogError(ex, "Could not publish message");
            }
        }

        private static Task Publish(
            INotification notification,
            CancellationToken cancellationToken,
            Func<INotification, CancellationToken, Task> handler)
        {
            cancellationToken.ThrowIfCancellationRequested();

            return handler(notification, cancellationToken);
        }
    }
}
