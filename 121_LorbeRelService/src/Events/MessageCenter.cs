/*
 * Stamps events with session identifiers and hands them to the event store. The one-argument
 * overload gets a session from the session manager, then delegates to the overload that writes
 * SessionId and ConnectionSessionId onto the event before saving it.
 */
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Service.Contracts.Interfaces.Session;
using System;
using System.Threading.Tasks;

namespace LorbeRel.Service.Events;

internal class MessageCenter : IMessageCenter
{
    private readonly ISessionManager _sessionManager;
    private readonly IEventStore _eventStore;

    public MessageCenter(ISessionManager sessionManager, IEventStore eventStore)
    {
        _sessionManager = sessionManager;
        _eventStore = eventStore;
    }

    public async Task PublishToMessageCenter<TEventBase>(TEventBase eventItem) where TEventBase : Event
    {
        // The event's IsSessionStarter flag is passed as both ResetGuids arguments. The returned
        // session's ConnectionId becomes the event's SessionId, and its ConnectionFlowId becomes
        // ConnectionSessionId.
        var session = _sessionManager.ResetGuids(eventItem.IsSessionStarter, eventItem.IsSessionStarter);
        await PublishToMessageCenter(eventItem, session.ConnectionId, session.ConnectionFlowId).ConfigureAwait(false);
    }

    public async Task PublishToMessageCenter<TEventBase>(TEventBase eventItem, Guid sessionId, Guid connectionSessionId = default) where TEventBase : Event
    {
        eventItem.SessionId = sessionId;
        eventItem.ConnectionSessionId = connectionSessionId;

        _eventStore.Save(eventItem);

        await Task.CompletedTask;
    }
}
