/*
 * Provides three RaiseEvent overloads that all forward to the message center. They differ only in
 * where the session id comes from: the session lookup inside the message center, an explicit Guid,
 * or an id resolved from an EventSessionIdSource.
 */
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications;
using System;
using System.Threading.Tasks;

namespace LorbeRel.Service.Events;

internal class MessagingBus : IMessagingBus
{
    private readonly IMessageCenter _messageCenter;
    private readonly IEventSessionIdProvider _eventSessionIdProvider;

    public MessagingBus(IMessageCenter messageCenter, IEventSessionIdProvider eventSessionIdProvider)
    {
        _messageCenter = messageCenter;
        _eventSessionIdProvider = eventSessionIdProvider;
    }

    public Task RaiseEvent<T>(T @event) where T : Event
    {
        return _messageCenter.PublishToMessageCenter(@event);
    }

    /// <summary>
    /// connectionSessionID defaults to Guid.Empty, and that value is written onto the event as its
    /// ConnectionSessionId.
    /// </summary>
    public Task RaiseEvent<T>(T @event, Guid sessionId, Guid connectionSessionID = new Guid()) where T : Event
    {
        return _messageCenter.PublishToMessageCenter(@event, sessionId, connectionSessionID);
    }

    /// <summary>
    /// The session id is resolved from the source at raise time, before the event reaches the
    /// message center.
    /// </summary>
    public Task RaiseEvent<T>(T @event, EventSessionIdSource eventSessionIdSource, Guid connectionSessionID = new Guid()) where T : Event
    {
        return _messageCenter.PublishToMessageCenter(@event, _eventSessionIdProvider.GetEventSessionId(eventSessionIdSource), connectionSessionID);
    }
}
