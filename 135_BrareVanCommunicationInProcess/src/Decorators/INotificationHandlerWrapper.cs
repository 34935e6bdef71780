/*
 * Abstracts how a handler call is packaged into a deferred delegate, so alternative wrappers can
 * add behaviour around it.
 */
using MediatR;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess.Decorators;

internal interface INotificationHandlerWrapper
{
    Func<Task> Wrap<T>(INotificationHandler<T> originalHandler, T notification, CancellationToken ct) where T : IBaseEvent;
}
