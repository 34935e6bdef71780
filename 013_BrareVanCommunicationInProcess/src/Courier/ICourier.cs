/*
 * Declares adding and removing async handlers, which take the notification and a cancellation
 * token, for a given MediatR notification type.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;

namespace BrareVan.Communication.InProcess.Courier;

internal interface ICourier
{
    void SubscribeWeak<TNotification>(Func<TNotification, CancellationToken, Task> handler)
        where TNotification : INotification;
    void UnSubscribe<TNotification>(Func<TNotification, CancellationToken, Task> handler)
        where TNotification : INotification;
}
