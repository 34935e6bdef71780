using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
namespace BrareVan.Communication.InProcess.Decorators;

internal interface INotificationHandlerWrapper
{
    /// <summary>
    /// Returns a deferred call; nothing runs until the returned Func is invoked.
    /// </summary>
    public Func<Task> Wrap<T>(INotificationHandler<T> originalHandler, T notification, CancellationToken ct) where T : IBaseEvent;
}
