/*
 * Adapts a generic event handler so each message of type T is forwarded to the shared
 * EventCourier, and a null message is rejected first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.EventBus.Courier;

internal class CourierHandler<T> : IEventHandler<T>
{
    private readonly EventCourier _eventCourier;

    public CourierHandler(EventCourier eventCourier)
    {
        _eventCourier = eventCourier;
    }

    public Task Handle(T message, CancellationToken token)
    {
        return _eventCourier.Handle(message ?? throw new ArgumentNullException(nameof(message)), in token);
    }
}
