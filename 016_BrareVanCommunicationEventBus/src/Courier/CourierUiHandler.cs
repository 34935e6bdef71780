/*
 * Same forwarding as the plain courier handler, except the EventCourier injected is the one
 * registered under the "ui" key, so UI-handler messages go to that courier.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.Communication.EventBus.Courier;

internal class CourierUiHandler<T> : IUiEventHandler<T>
{
    private readonly EventCourier _eventCourier;

    public CourierUiHandler([FromKeyedServices("ui")] EventCourier eventCourier)
    {
        _eventCourier = eventCourier;
    }

    public Task Handle(T message, CancellationToken token)
    {
        // A null message throws ArgumentNullException before the courier is reached.
        return _eventCourier.Handle(message ?? throw new ArgumentNullException(nameof(message)), in token);
    }
}
