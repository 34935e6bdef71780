/*
 * Adapts a courier to the handler interface for one event type, forwarding each event and its
 * token to the courier's Handle.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess.Courier;

/// <summary>
/// Forwards event to <see cref="EventCourier.Handle"/>
/// </summary>
/// <typeparam name="T">Event type</typeparam>
internal class CourierHandler<T> : IEventHandler<T>
{
    private readonly EventCourier _eventCourier;

    public CourierHandler(EventCourier eventCourier) =>
        _eventCourier = eventCourier;

    /// <summary>
    /// A null message throws before the courier sees it.
    /// </summary>
    public Task Handle(T message, CancellationToken token) =>
        _eventCourier.Handle(message ?? throw new ArgumentNullException(nameof(message)), token);
}
