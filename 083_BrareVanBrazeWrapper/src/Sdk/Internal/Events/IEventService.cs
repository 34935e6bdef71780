/*
 * Sends typed events: SendEvent and SendEventImmediately each take an event name and a
 * BaseEventData subtype, and FlushEvents runs asynchronously with only a cancellation token.
 */
using BrareVan.BrazeWrapper.Models.Abstract;
using BrareVan.BrazeWrapper.Models.Types;

namespace BrareVan.BrazeWrapper.Sdk.Internal.Events;

internal interface IEventService
{
    public Task SendEvent<T>(EventName eventName, T eventData, CancellationToken ct) where T : BaseEventData;
    public Task SendEventImmediately<T>(EventName eventName, T eventData, CancellationToken ct)
        where T : BaseEventData;
    public Task FlushEvents(CancellationToken ct);
}
