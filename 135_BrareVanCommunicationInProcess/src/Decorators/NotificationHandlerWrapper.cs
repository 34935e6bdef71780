/*
 * Packages a handler call as a deferred delegate with no added behaviour. The handler runs only
 * when the returned delegate is invoked.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;

namespace BrareVan.Communication.InProcess.Decorators;

internal class NotificationHandlerWrapper : INotificationHandlerWrapper
{
    public Func<Task> Wrap<T>(INotificationHandler<T> originalHandler, T notification, CancellationToken ct) where T : IBaseEvent
    {
        return () => originalHandler.Handle(notification, ct);
    }
}
