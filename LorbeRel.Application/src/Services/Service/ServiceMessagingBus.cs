using BrareVan.Communication.Pipes.PubSub;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Session;
using LorbeRel.Infrastructure.EventSourcing;
using LorbeRel.Infrastructure.EventSourcing.Models;

namespace LorbeRel.Application.Services.Service;

/// <summary>
/// The app's side of the VPN service's messaging bus: the session ids come from the service's session
/// (a session-starter event renews both, as the service's own bus does), and the stamped event is stored
/// with the service's unprocessed events.
/// </summary>
public class ServiceMessagingBus(IQuerySource queries, ICommandSource commands, IEventSerializer serializer,
    IEventSessionIdProvider eventSessionIdProvider) : IMessagingBus
{
    public async Task RaiseEvent<T>(T @event) where T : Event
    {
        var session = await queries.Query<SessionReset, SessionValues>(new SessionReset(@event.IsSessionStarter, @event.IsSessionStarter),
            error => new InvalidOperationException("Session query failed", error.LastException), CancellationToken.None).ConfigureAwait(false);
        await RaiseEvent(@event, session.ConnectionId, session.ConnectionFlowId).ConfigureAwait(false);
    }

    public Task RaiseEvent<T>(T @event, Guid sessionId, Guid connectionSessionID = new Guid()) where T : Event
    {
        @event.SessionId = sessionId;
        @event.ConnectionSessionId = connectionSessionID;
        return commands.Command(new SaveUnprocessedEvents(serializer.Serialize(@event)));
    }

    public Task RaiseEvent<T>(T @event, EventSessionIdSource eventSessionIdSource, Guid connectionSessionID = new Guid()) where T : Event =>
        RaiseEvent(@event, eventSessionIdProvider.GetEventSessionId(eventSessionIdSource), connectionSessionID);
}
