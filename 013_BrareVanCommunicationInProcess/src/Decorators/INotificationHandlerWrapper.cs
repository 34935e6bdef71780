/*
 * Turns a handler and its event into a deferred call, so behaviour can be added around it.
 */
using MediatR;

namespace BrareVan.Communication.InProcess.Decorators;

internal interface INotificationHandlerWrapper
{
    Func<Task> Wrap<T>(INotificationHandler<T> originalHandler, T notification, CancellationToken ct)
        where T : IBaseEvent;
}
