/*
 * Replaces MediatR's publish step so all handlers for a notification start together and are
 * awaited with Task.WhenAll. Failures are logged and not rethrown, so a caller's Publish completes
 * even if a handler fails or is canceled.
 */
using MediatR;
using Microsoft.Extensions.Logging;

namespace BrareVan.Communication.InProcess;

internal class CustomMediator : Mediator
{
    private readonly ILogger<CustomMediator> _logger;

    public CustomMediator(ServiceFactory serviceFactory, ILogger<CustomMediator> logger) : base(serviceFactory)
    {
        _logger = logger;
    }

    protected override async Task PublishCore(
        IEnumerable<Func<INotification, CancellationToken, Task>> allHandlers,
        INotification notification,
        CancellationToken cancellationToken)
    {
        try
        {
            // WhenAll enumerates the lazy Select, starting each handler in turn; a handler
            // throwing synchronously stops the remaining ones from starting.
            await Task.WhenAll(allHandlers.Select(handler => Publish(notification, cancellationToken, handler)))
                      .ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // Cancellation is only logged as a warning; the awaiting caller sees success.
            _logger.LogWarning("{Notification} notification handling was canceled", notification);
        }
        catch (Exception e)
        {
            // Awaiting WhenAll surfaces only the first failure, so other handlers' exceptions are
            // not logged.
            _logger.LogError(e, "Could not publish message");
        }
    }

    private static Task Publish(INotification notification, CancellationToken cancellationToken,
            Func<INotification, CancellationToken, Task> handler)
    {
        // Checked before each handler starts, so a cancellation stops later handlers from being
        // invoked.
        cancellationToken.ThrowIfCancellationRequested();
        return handler(notification, cancellationToken);
    }
}
