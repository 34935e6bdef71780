/*
 * Turns a notification-center payload of the family-group-updated type into an in-process
 * FamilyGroupChanged event. The notification center calls CanProcess to choose this processor and
 * then Process. The refresh itself is left to whatever handlers subscribe to that event.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Family.Availability;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace BrareVan.LorbeRel.Family.NotificationCenter;

internal sealed class FamilyGroupUpdateNotificationProcessor : INotificationProcessor
{
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<FamilyGroupUpdateNotificationProcessor> _logger;

    public FamilyGroupUpdateNotificationProcessor(
        IEventFacade eventFacade,
        ILogger<FamilyGroupUpdateNotificationProcessor> logger)
    {
        _eventFacade = eventFacade;
        _logger = logger;
    }

    public bool CanProcess(NotificationCenterPayload payload) =>
        payload.IsOfType(InAppNotificationEventType.FamilyGroupUpdated);

    /// <summary>
    /// The payload contents are not read, and the returned task is the publish task, so publish
    /// failures reach the caller.
    /// </summary>
    public Task Process(NotificationCenterPayload payload)
    {
        _logger.LogInformation("Family group changed, refreshing the family membership");
        return _eventFacade.Publish(new FamilyGroupChanged());
    }
}
