/*
 * Builds a closure that calls the handler only when invoked, adding no behaviour of its own.
 */
using MediatR;

namespace BrareVan.Communication.InProcess.Decorators;

internal class NotificationHandlerWrapper : INotificationHandlerWrapper
{
    public Func<Task> Wrap<T>(INotificationHandler<T> originalHandler, T notification, CancellationToken ct)
        where T : IBaseEvent
    {
        return () => originalHandler.Handle(notification, ct);
    }
}
