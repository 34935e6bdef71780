/*
 * A generic in-process handler that persists each notification of type TNotification through the
 * event store's enveloped save. It returns that save's task and does not pass the cancellation
 * token on.
 */
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Service.Events;

public class ServiceToAppNotificationHandler<TNotification> : IEventHandler<TNotification> where TNotification : IEvent
{
    private readonly IEventStore _eventStore;

    public ServiceToAppNotificationHandler(IEventStore eventStore)
    {
        _eventStore = eventStore;
    }

    public Task Handle(TNotification notification, CancellationToken cancellationToken)
    {
        return _eventStore.SaveMediatorEvent(notification);
    }
}
